/*
 * Fills WinForms combo boxes from database tables and writes the logout record. Every Cmb method
 * runs one query through DB.GetSql, binds the resulting DataTable with a display column and a
 * value column, and picks a first selection; several also switch on typed autocomplete. Two
 * helpers turn caller text into SQL literals before it is concatenated into a query. UserExitLog
 * reads the shared Global.userno and sends two statements together through DB.ExecuteNonQueryList.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Collections;
namespace BRITEVEX
{
    class DataBind
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null, and concatenating null yields an empty string, so the
        /// literal becomes ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Emits digits only when the text parses as a long, e.g. "007" gives "7"; anything else
        /// gives the keyword NULL, and "org=NULL" matches no rows in SQL.
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        //用户退出
        public static void UserExitLog()
        {
            // Clears the online flag for the current user; it goes into the list before the log
            // insert.
            string sql2 = "update sys_admin set " +
                            "online=0 where " +
                            "admin_id=\'" + SqlText(Global.userno) + "\'";
            // The timestamp is DateTime.Now formatted with the current culture and stored as
            // quoted text.
            string sql = "insert into sys_userlog(userno,logtype,logtime) " +
                                    "values(\'" + SqlText(Global.userno) + "','退出'," +
                                    "\'" + System.DateTime.Now.ToString() + "\')";


            ArrayList arl = new ArrayList();

            arl.Add(sql2);
            arl.Add(sql);

            DB.ExecuteNonQueryList(arl);
        }

        public static void CmbSupplier(ComboBox cmb)
        {
            DataTable dt;
            dt = DB.GetSql("select Supplierid,Suppliername from p_Supplier");

            cmb.DisplayMember = "Suppliername";
            cmb.ValueMember = "Supplierid";
            cmb.DataSource = dt;
            // Selects the item whose value is 0, if one exists; no row gets inserted to provide
            // it.
            cmb.SelectedValue = 0;
            // Editable style plus ListItems autocomplete lets the user type a name and have it
            // completed from the bound names.
            cmb.DropDownStyle = ComboBoxStyle.DropDown;
            cmb.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }
        public static void CmbProduct(ComboBox cmb)
        {
            DataTable dt;
            // Lists only products whose state is true; CmbProduct2 adds score>0.
            dt = DB.GetSql("select productno,productname from b_product where state=true");

            cmb.DisplayMember = "productname";
            cmb.ValueMember = "productno";
            cmb.DataSource =dt;
            cmb.SelectedValue = 0;

        }
        public static void CmbProduct2(ComboBox cmb)
        {
            DataTable dt;
            dt = DB.GetSql("select productno,productname from b_product where score>0 and state=true");

            cmb.DisplayMember = "productname";
            cmb.ValueMember = "productno";
            cmb.DataSource = dt;
            cmb.SelectedValue = 0;

        }
        public static void CmbGrade(ComboBox cmb)
        {
            DataTable dt=DB.GetSql("select * from member_grade");
            cmb.DataSource=dt;
            cmb.DisplayMember = "GRADE_NAME";
            cmb.ValueMember = "MEMBER_GRADE_ID";
           // Setting SelectedIndex to 0 needs at least one row, so an empty member_grade table
           // makes this line throw; CmbRole and CmbOrg have the same precondition.
           cmb.SelectedIndex = 0;
            
        }
        public static void CmbRole(ComboBox cmb)
        {
            DataTable dt = DB.GetSql("select * from b_role");
            cmb.DataSource = dt;
            cmb.DisplayMember = "rolename";
            cmb.ValueMember = "roleid";

            cmb.SelectedIndex = 0;
        }
        public static void CmbOrg(ComboBox cmb)
        {
            DataTable dt = DB.GetSql("select * from sys_org");
            cmb.DataSource = dt;
            cmb.DisplayMember = "orgname";
            cmb.ValueMember = "orgid";

            cmb.SelectedIndex = 0;
        }

        public static void CmbOrg2(ComboBox cmb)
        {
            DataTable dt = DB.GetSql("select * from sys_org");
            // Adds a row with orgid 0 that exists only in this DataTable and is never written
            // back; the query result must contain orgid and orgname columns.
            DataRow drnew = dt.NewRow();
            drnew["orgid"] = 0;
            drnew["orgname"] = "全部机构";
            // Putting the row at index 0 makes the SelectedIndex below pick it, so the box starts
            // on the all-organisations entry and also works when sys_org is empty.
            dt.Rows.InsertAt(drnew, 0);
            cmb.DataSource = dt;
            cmb.DisplayMember = "orgname";
            cmb.ValueMember = "orgid";

            cmb.SelectedIndex =0;
        }

        public static void CmbWorker(ComboBox cmb)
        {
            DataTable dt;
            // Filters by the organisation id stored in Global.orgid; CmbWorker2 takes the id as a
            // parameter instead.
            dt = DB.GetSql("select workid,workname from b_worker where state=true and org="+Global.orgid);

            cmb.DisplayMember = "workname";
            cmb.ValueMember = "workid";
            cmb.DataSource = dt;
            cmb.SelectedValue = 0;
            cmb.DropDownStyle = ComboBoxStyle.DropDown;
            cmb.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }
        public static void CmbWorker2(ComboBox cmb,string p2)
        {
            DataTable dt;
            // A non-numeric p2 becomes NULL and leaves the list empty rather than reporting an
            // error.
            dt = DB.GetSql("select workid,workname from b_worker where state=true and org=" + SqlNumber(p2));

            cmb.DisplayMember = "workname";
            cmb.ValueMember = "workid";
            cmb.DataSource = dt;
            cmb.SelectedValue = 0;
            cmb.DropDownStyle = ComboBoxStyle.DropDown;
            cmb.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }

        public static void CmbIntroduce(ComboBox cmb)
        {
            DataTable dt;
            // Reads the v_worker view, keeping active workers whose typename is the designer type.
            dt = DB.GetSql("select workid,workname from v_worker where state=true and typename='设计师'");

            cmb.DisplayMember = "workname";
            cmb.ValueMember = "workid";
            cmb.DataSource = dt;
            cmb.SelectedValue = 0;
            cmb.DropDownStyle = ComboBoxStyle.DropDown;
            cmb.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }
        public static void CmbOperator(ComboBox cmb)
        {
            DataTable dt;
            dt = DB.GetSql("select admin_id from sys_admin");

            // Display and value use the same column, so SelectedValue is the admin id string
            // itself.
            cmb.DisplayMember = "admin_id";
            cmb.ValueMember = "admin_id";
            cmb.DataSource = dt;
            cmb.SelectedValue = 0;
            cmb.DropDownStyle = ComboBoxStyle.DropDown;
            cmb.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }
        public static void CmbOperator2(ComboBox cmb,string p2)
        {
            DataTable dt;
            // Limits operators to one organisation; p2 passes through SqlNumber as in CmbWorker2.
            dt = DB.GetSql("select admin_id from sys_admin where org=" + SqlNumber(p2));

            cmb.DisplayMember = "admin_id";
            cmb.ValueMember = "admin_id";
            cmb.DataSource = dt;
            cmb.SelectedValue = 0;
            cmb.DropDownStyle = ComboBoxStyle.DropDown;
            cmb.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }
    }
}
