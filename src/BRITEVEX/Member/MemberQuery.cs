/*
 * Lists member records in a grid and opens dialogs that act on the selected member. On load,
 * MemberQuery_Load calls LoadDgv2, which starts a background thread; that thread runs
 * Func.GetWeiXin when Global.flag is "单机版" and then uses Invoke to run LoadDgv back on the UI
 * thread. LoadDgv builds a query from the txb_no filter and Global.orgid, binds the result to dgv
 * and shows the row count in groupBox1's title. The button and double-click handlers read the
 * member number and other cells from the first selected row by column alias.
 */
using System;
using System.Data;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;

namespace BRITEVEX.Member
{
    public partial class MemberQuery : UserControl
    {
        public MemberQuery()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Set by LoadDgv2 and read by SyncWeiXinAndLoadDgv through this field, so it must be
        /// assigned before Start is called.
        /// </summary>
        Thread thd1;
        private delegate void delegateMethod();
        public void LoadDgv2()
        {
            thd1 = new Thread(SyncWeiXinAndLoadDgv);
            thd1.Start();
        }
        /// <summary>
        /// Runs on thd1. dgv belongs to the UI thread, so binding goes through Invoke; any
        /// exception from Invoke is discarded and the grid simply stays unloaded.
        /// </summary>
        private void SyncWeiXinAndLoadDgv()
        {
            if (Global.flag == "单机版") Func.GetWeiXin();
            try
            {
                this.Invoke(new delegateMethod(LoadDgv));
            }
            catch (Exception)
            {
            }
            finally
            {
                thd1.Abort();
            }
        }
        /// <summary>
        /// The column aliases are the names the other handlers look up (会员号, 会员姓名, 手机号), and this
        /// method also sizes 性别 and may hide 机构, so renaming an alias breaks those lookups. Rows
        /// with org 0 show '微信注册' as their 机构. A birthday of 1900-01-01 gives a datediff of 0 and
        /// is shown empty.
        /// </summary>
        public void LoadDgv()
        {
            string sql = "select iif(a.org=0,'微信注册',c.orgname) as 机构,a.member_no as 会员号,a.member_name as 会员姓名,GRADE_NAME as 会员类型,sex as 性别,mobile as 手机号, ";
            sql = sql + "iif(datediff('y',birthday,'1900-01-01')=0,'',birthday) as 出生日期,format(balance, '##0.00')  as 卡上余额,round(bonus) as 总积分,reg_date as 注册日期,d.saler as 售卡人,d.introduce as 介绍人,member_state as 状态 from ((member a left join MEMBER_GRADE b on a.MEMBER_GRADE_ID=b.MEMBER_GRADE_ID) left join sys_org c on a.org=c.orgid) left join v_introduce2 d on a.member_no=d.member_no where 1=1";
            if (txb_no.Text.Trim() != "")
            {
                // This is an exact match on the trimmed text with single quotes doubled: typing "
                // 1001 " adds "and a.member_no='1001'". Empty text adds no member filter.
                sql = sql + " and a.member_no='" + Check.CleanSql(txb_no.Text.Trim()).Replace("'", "''") + "'";
            }
            sql = sql + " and (a.org=0 or a.org=" + Global.orgid + ")";   //虚拟会员账户也显示
            DataTable dt = DB.GetSql(sql);
            dgv.DataSource = dt;
            // These columns exist only after DataSource has been set on the line above.
            dgv.Columns["性别"].Width = 80;
            if (Global.flag == "单机版")
            {
                dgv.Columns["机构"].Visible = false;
            }
            // For example, 25 rows give the title "会员列表：25".
            groupBox1.Text = "会员列表：" + dt.Rows.Count.ToString();
        }

        private void MemberQuery_Load(object sender, EventArgs e)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            LoadDgv2();

            // For users other than admin, Check.BtnFunc is keyed by each button's caption, so
            // changing a button's Text changes which permission applies. The password, delete,
            // export and query buttons are not gated here.
            if (Global.userno != "admin")
            {  
                btn_lost.Enabled = Check.BtnFunc(btn_lost.Text);
                btn_photo.Enabled = Check.BtnFunc(btn_photo.Text);
                btn_import.Enabled = Check.BtnFunc(btn_import.Text);
                btn_trans.Enabled = Check.BtnFunc(btn_trans.Text);
            }
        }

        private void btn_sm_Click(object sender, EventArgs e)
        {
            SelectMember sm = new SelectMember(txb_no, "");
            sm.ShowDialog();
        }

        private void btn_query_Click(object sender, EventArgs e)
        {
            LoadDgv();
            // LoadDgv runs synchronously here, and AllowUserToAddRows is false, so Rows.Count is
            // exactly the number of rows the query returned.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("没有满足条件的记录！", "提示");
                return;
            }
        }

        private void btn_pwd_Click(object sender, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择某一会员记录！", "提示");
                return;
            }
            // With FullRowSelect, only the first selected row is used.
            string member_no = dgv.SelectedRows[0].Cells["会员号"].Value.ToString();
            PwdSet pwd = new PwdSet(member_no);
            pwd.ShowDialog();
        }

        private void btn_lost_Click(object sender, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择要换号的会员！", "提示");
                return;
            }
            string member_no = dgv.SelectedRows[0].Cells["会员号"].Value.ToString();
            string member_name = dgv.SelectedRows[0].Cells["会员姓名"].Value.ToString();
            string mobile = dgv.SelectedRows[0].Cells["手机号"].Value.ToString();
            // This control is passed to ChangeNo along with the member's number, name and mobile.
            ChangeNo changeno = new ChangeNo(member_no, member_name, mobile, this);
            changeno.ShowDialog();    
        }

        private void dgv_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // This acts on the selected row rather than on e.RowIndex, so double-clicking a header
            // opens the dialog for whichever row is currently selected.
            if (dgv.SelectedRows.Count > 0)
            {
                string member_no = dgv.SelectedRows[0].Cells["会员号"].Value.ToString();
                ModMember mod = new ModMember(member_no, this);
                mod.ShowDialog();
            }
        }

        private void btn_photo_Click(object sender, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择某一会员！", "提示");
                return;
            }
            string member_no = dgv.SelectedRows[0].Cells["会员号"].Value.ToString();
            Photo gt = new Photo(member_no);
            gt.ShowDialog();
        }

        private void btn_import_Click(object sender, EventArgs e)
        {
            Import i = new Import();
            i.ShowDialog();
        }

        private void btn_excel_Click(object sender, EventArgs e)
        {
            if (dgv.RowCount == 0)
            {
                MessageBox.Show("没有数据可导出", "提示");
                return;
            }
            Func.DgvToExcel(dgv, " ");
        }

        private void btn_del_Click(object sender, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择某一会员！", "提示");
                return;
            }
            //判断是否存在储值记录、售卡记录、消费记录
            string memberno = dgv.SelectedRows[0].Cells["会员号"].Value.ToString();
            // The key with quotes doubled is used in every statement below; the raw memberno is
            // used only in the confirmation text.
            string memberkey = memberno.Replace("'", "''");
            DataTable dt1 = DB.GetSql("select * from CHARGE_HISTORY where MEMBER_NO='" + memberkey + "'");
            DataTable dt2 = DB.GetSql("select * from M_Give where  memberno='" + memberkey + "'");
            DataTable dt3 = DB.GetSql("select * from M_Times where  memberno='" + memberkey + "'");
            DataTable dt4 = DB.GetSql("select * from s_bonusmain where  member='" + memberkey + "'");
            DataTable dt5 = DB.GetSql("select * from s_salemain where member='" + memberkey + "'");
            // A row in any of the five tables blocks deletion; the sum is only tested against
            // zero.
            int recordCount = dt1.Rows.Count + dt2.Rows.Count + dt3.Rows.Count + dt4.Rows.Count + dt5.Rows.Count;
            if (recordCount > 0)
            {
                MessageBox.Show("该会员存在业务记录，无法删除！", "提示");
                return;
            }
            string str = "确认将要彻底删除该会员信息？\r\n 会员号： " + memberno;
            if (MessageBox.Show(str, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                string sql = "delete from member where member_no='" + memberkey + "'";
                DB.ExecuteNonQuery(sql);
                MessageBox.Show("会员删除成功！", "提示");
                // The reload applies the current txb_no filter again.
                LoadDgv();
            }
        }

        private void btn_trans_Click(object sender, EventArgs e)
        {
            // This control is passed to MemberTrans, which opens centred over its parent.
            MemberTrans f = new MemberTrans(this);
            f.StartPosition = FormStartPosition.CenterParent;
            f.ShowDialog();
        }

    }
}
