-- FENBETO.dat: the standalone edition's database, made with `sqlite3 FENBETO.dat < FENBETO.sql`.
-- It holds the tables and views the program reads but never creates; startup.PrintMsg adds the
-- rest on the first start. SQLite SQL, read by sqlite3 (not by the Jet stand-in of stubs/OleDb).
-- Auto ids are INTEGER PRIMARY KEY AUTOINCREMENT (Jet's counter); dates are DATETIME columns
-- holding ISO text ('yyyy-MM-dd HH:mm:ss'); yes/no columns are BOOLEAN holding 1/0, so that
-- `state=true` matches.

create table b_menu(menuno integer primary key autoincrement, menuname varchar(100), parentno varchar(50), url varchar(200), num int, visible varchar(10) default '');
create table sys_org(orgid integer primary key autoincrement, orgname varchar(100), state boolean default 1);
create table b_role(roleid integer primary key autoincrement, rolename varchar(100));
create table sys_admin(admin_id varchar(100) primary key, admin_password varchar(100), role int, org int, worker int, online int default 0, servertime datetime);
create table sys_userlog(recordid integer primary key autoincrement, userno varchar(100), logtype varchar(50), logtime datetime);
create table sys_info(recordid integer primary key autoincrement, company_name varchar(200), sms_company_no varchar(100) default '', sms_accout varchar(100) default '', sms_password varchar(100) default '');

create table b_class(ClassNo varchar(100) primary key, ClassName varchar(100), ParentClassNo varchar(100));
create table b_product(ProductNo integer primary key autoincrement, ProductName varchar(200), ClassNo varchar(100), Price double default 0, Reward double default 0, Score double default 0, Des text, State boolean default 1);
create table b_worktype(typeid integer primary key autoincrement, typename varchar(100), state boolean default 1);
create table b_worker(workid integer primary key autoincrement, workname varchar(100), type int, mobile varchar(50), org int, state boolean default 1);

create table member_grade(MEMBER_GRADE_ID integer primary key autoincrement, GRADE_NAME varchar(100), DISCOUNT_PERCENT double default 1);
create table member(MEMBER_NO varchar(100) primary key, MEMBER_NAME varchar(100), MEMBER_GRADE_ID int, SEX varchar(10), MOBILE varchar(50), TEL varchar(50), IDENTITY_TYPE varchar(100), IDENTITY_NO varchar(100), BIRTHDAY datetime, ADDRESS text, COMPANY varchar(200), BALANCE double default 0, BONUS double default 0, REG_DATE datetime, VALIDITY_DATE datetime, org int default 0, MEMBER_STATE varchar(50));
create table charge_history(recordid integer primary key autoincrement, MEMBER_NO varchar(100));
create table m_times(recordid integer primary key autoincrement, memberno varchar(100), product int, times int default 0);

create table s_salemain(recordid integer primary key autoincrement, saleno varchar(100), member varchar(100) default '', saletime datetime, operator varchar(100), cardpay double default 0, cashpay double default 0, org int, state varchar(50));
create table s_saledetail(recordid integer primary key autoincrement, saleno varchar(100), product int, price double default 0, num int default 0, discount double default 1, amount double default 0, worker int, backnum int default 0);
create table s_backmain(recordid integer primary key autoincrement, backno varchar(100), saleno varchar(100), backtime datetime, operator varchar(100), cardback double default 0, cashback double default 0, org int);
create table s_backdetail(recordid integer primary key autoincrement, backno varchar(100), saleno varchar(100), product int, price double default 0, num int default 0, amount double default 0);
create table s_bonusmain(recordid integer primary key autoincrement, bonusno varchar(100), member varchar(100), bonus double default 0, bonustime datetime, operator varchar(100), org int);
create table s_bonusdetail(recordid integer primary key autoincrement, bonusno varchar(100), product int, score double default 0, num int default 0, subscore double default 0, worker int);

create table sms_send_history(recordid integer primary key autoincrement, site_no varchar(100), RECEIVE_MOBILE_NO text, SEND_DATETIME datetime, MOBILE_NUM int, SMS_CONTENT text, SMS_TYPE varchar(100), OPERATOR_ID varchar(100), org int);

-- V_Member as it was before startup rebuilds it (startup drops it, then adds wxno and qrc).
create view V_Member as select MEMBER.MEMBER_NO, MEMBER_GRADE.GRADE_NAME, MEMBER_GRADE.DISCOUNT_PERCENT, MEMBER.MEMBER_NAME, MEMBER.BALANCE, MEMBER.BONUS, MEMBER.SEX, MEMBER.MOBILE, MEMBER.TEL, MEMBER.IDENTITY_NO, MEMBER.BIRTHDAY, MEMBER.ADDRESS, MEMBER.COMPANY, MEMBER.REG_DATE, MEMBER.VALIDITY_DATE, MEMBER.org, MEMBER.MEMBER_STATE from MEMBER left join MEMBER_GRADE on MEMBER.MEMBER_GRADE_ID = MEMBER_GRADE.MEMBER_GRADE_ID;
create view v_worker as select w.workid, w.workname, w.type, w.mobile, w.org, w.state, t.typename from b_worker w left join b_worktype t on w.type = t.typeid;
create view v_operator as select a.admin_id, a.admin_password, r.rolename, o.orgname, w.workname from sys_admin a left join b_role r on a.role = r.roleid left join sys_org o on a.org = o.orgid left join b_worker w on a.worker = w.workid;
create view v_salemain as select s.recordid, s.saleno, iif(s.member = '' or s.member is null, '散客消费', '会员消费') as saletype, s.saletime, s.member, m.MEMBER_NAME, s.operator, s.cardpay, s.cashpay, s.cardpay + s.cashpay as pay, s.org, s.state from s_salemain s left join MEMBER m on s.member = m.MEMBER_NO;
create view v_bonusdetail as select d.recordid, d.bonusno, b.bonustime, b.org, p.ProductName as productname, d.score, d.num, d.subscore, w.workname from s_bonusdetail d left join s_bonusmain b on d.bonusno = b.bonusno left join b_product p on d.product = p.ProductNo left join b_worker w on d.worker = w.workid;
create view v_timesum as select t.memberno, p.ProductName as productname, sum(t.times) as times from m_times t left join b_product p on t.product = p.ProductNo group by t.memberno, p.ProductName;

insert into sys_org(orgid, orgname) values(1, '总店');
insert into b_role(roleid, rolename) values(1, '系统管理员');
insert into sys_admin(admin_id, admin_password, role, org) values('admin', 'admin', 1, 1);
insert into sys_info(company_name) values('会员管理系统');
insert into member_grade(GRADE_NAME, DISCOUNT_PERCENT) values('普通会员', 1);
insert into b_worktype(typename) values('设计师');
insert into b_worktype(typename) values('销售员');
insert into b_class(ClassNo, ClassName, ParentClassNo) values('01', '服务项目', 'class'), ('01-01', '美发', '01'), ('01-02', '美容', '01'), ('02', '商品', 'class');

-- Menu groups (parentno 0); 2, 23 and 28 are the numbers startup files its entries under.
insert into b_menu(menuno, menuname, parentno, url, num) values(1, '基础档案', '0', '', 1);
insert into b_menu(menuno, menuname, parentno, url, num) values(2, '会员管理', '0', '', 2);
insert into b_menu(menuno, menuname, parentno, url, num) values(10, '销售管理', '0', '', 3);
insert into b_menu(menuno, menuname, parentno, url, num) values(15, '库存管理', '0', '', 4);
insert into b_menu(menuno, menuname, parentno, url, num) values(23, '统计报表', '0', '', 5);
insert into b_menu(menuno, menuname, parentno, url, num) values(33, '短信管理', '0', '', 6);
insert into b_menu(menuno, menuname, parentno, url, num) values(38, '微信管理', '0', '', 7);
insert into b_menu(menuno, menuname, parentno, url, num) values(28, '系统管理', '0', '', 8);
insert into b_menu(menuname, parentno, url, num) values('商品档案', '1', 'Base.Product', 1);
insert into b_menu(menuname, parentno, url, num) values('员工档案', '1', 'Base.Worker', 2);
insert into b_menu(menuname, parentno, url, num) values('会员类型', '1', 'Base.Type', 3);
insert into b_menu(menuname, parentno, url, num) values('会员查询', '2', 'Member.MemberQuery', 1);
insert into b_menu(menuname, parentno, url, num) values('积分兑换查询', '2', 'Member.BonusQuery', 2);
insert into b_menu(menuname, parentno, url, num) values('组织机构管理', '28', 'Sys.Org', 1);
insert into b_menu(menuname, parentno, url, num) values('操作员管理', '28', 'Sys.Operator', 2);
insert into b_menu(menuname, parentno, url, num) values('退货查询', '10', 'Sale.BackQuery', 2);
insert into b_menu(menuname, parentno, url, num) values('库存查询', '15', 'Stock.InvMain', 1);
insert into b_menu(menuname, parentno, url, num) values('商品销售统计', '23', 'Statis.ProductSale', 1);
insert into b_menu(menuname, parentno, url, num) values('生日提醒', '33', 'SMS.BirthAlert', 1);
insert into b_menu(menuname, parentno, url, num) values('微信活动', '38', 'WeiXin.PromoteList', 1);
