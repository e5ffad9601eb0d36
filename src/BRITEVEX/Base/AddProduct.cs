/*
 * Creates or edits one B_Product row. An empty ProductNo means insert mode; any other value is
 * used as the key of the row to edit. Load binds the b_class table to cmb_Class and, in edit mode,
 * fills the fields from the stored row. Changes to the name or category rerun a duplicate-name
 * query whose message, held in label_alarm, blocks saving. Leaving the price, reward or rate box
 * recalculates the other money field through CountRate or CountReward. A successful save closes
 * the form and then calls Init on the Product passed to the constructor.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using BRITEVEX.Common;

namespace BRITEVEX.Base
{
    public partial class AddProduct : Form
    {
        /// <summary>
        /// Category to preselect in cmb_Class on load; edit mode then overrides it with the row's
        /// own ClassNo.
        /// </summary>
        string ClassNo;
        Product product;
        /// <summary>
        /// Compared with "" to pick insert or update, and spliced unquoted into the WHERE clauses.
        /// </summary>
        string ProductNo;
        public AddProduct()
        {
            InitializeComponent();
        }

        public AddProduct(string p1, Product p2,string p3)
        {
            this.ClassNo = p1;
            this.product = p2;
            this.ProductNo = p3;
            // The fields are set before InitializeComponent, and Load reads them only later.
            InitializeComponent();
        }

        /// <summary>
        /// In edit mode this holds the stored name, so keeping the same name is not reported as a
        /// duplicate of the row itself. In insert mode it stays "".
        /// </summary>
        string PName = "";

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil. Null becomes "".
        /// </summary>
        private static string SqlText(string s)
        {
            return s == null ? "" : s.Replace("'", "''");
        }

        /// <summary>
        /// Parses with the current culture and writes with the invariant culture, so " 12.50 "
        /// becomes "12.50". Throws on empty or non-numeric text.
        /// </summary>
        private static string SqlNumber(string s)
        {
            return decimal.Parse(s.Trim()).ToString(CultureInfo.InvariantCulture);
        }

        private void AddProduct_Load(object sender, EventArgs e)
        {
            // DataSource is assigned after DisplayMember and ValueMember, and SelectedValue only
            // after DataSource, because selecting by value needs the bound list.
            DataTable dt = DB.GetSql("select * from b_class");
            cmb_Class.DisplayMember = "ClassName";
            cmb_Class.ValueMember = "ClassNo";
            cmb_Class.DataSource = dt;
            cmb_Class.SelectedValue = ClassNo;
            if (ProductNo != "")
            {
                this.Text = "修改商品信息";
                DataTable dt_product = DB.GetSql("select * from B_Product where ProductNo=" + ProductNo);
                PName = dt_product.Rows[0]["ProductName"].ToString();
                txb_Name.Text = dt_product.Rows[0]["ProductName"].ToString();
                cmb_Class.SelectedValue = dt_product.Rows[0]["ClassNo"].ToString();
                txb_code.Text = dt_product.Rows[0]["code"].ToString();
                // Any zero price is shown as plain "0" rather than the stored text.
                if (double.Parse(dt_product.Rows[0]["Price"].ToString()) == 0) txb_Price.Text = "0";
                else txb_Price.Text = dt_product.Rows[0]["Price"].ToString();
                // The empty check runs first, so double.Parse never receives "".
                if (dt_product.Rows[0]["Score"].ToString()==""|| double.Parse(dt_product.Rows[0]["Score"].ToString()) == 0) txb_Score.Text = "0";
                else txb_Score.Text = dt_product.Rows[0]["Score"].ToString();
                txb_reward.Text = dt_product.Rows[0]["reward"].ToString();
                txb_Des.Text = dt_product.Rows[0]["Des"].ToString();
                txb_py.Text = dt_product.Rows[0]["py"].ToString();
                // The rate is not read from the row; CountRate derives it from the loaded price
                // and reward.
                CountRate();
            }
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            // Only the first failing check is reported, and nothing is written until every check
            // passes.
            if (txb_Name.Text == "")
            {
                MessageBox.Show("商品名称不能为空！", "提示");
                txb_Name.Focus();
            }
            else if (label_alarm.Text != "")
            {
                // A non-empty label_alarm means txb_Name_TextChanged found the same name in the
                // chosen category.
                MessageBox.Show(label_alarm.Text, "提示");
                txb_Name.Focus();
            }
            else if (cmb_Class.SelectedValue == null)
            {
                MessageBox.Show("请选择商品类别！", "提示");
            }
            else if (txb_Price.Text == "")
            {
                MessageBox.Show("单价不能为空！", "提示");
                txb_Price.Focus();
            }
            else if (txb_reward.Text == "")
            {
                MessageBox.Show("提成奖金不能为空！", "提示");
                txb_reward.Focus();
            }
            else
            {
                if (ProductNo == "")
                {
                    string sql = "insert into B_Product(ProductName,ClassNo,code,Price,reward,Score,py,Des) values('";
                    sql += SqlText(txb_Name.Text.Trim()) + "','";
                    sql += SqlText(Convert.ToString(cmb_Class.SelectedValue)) + "','";
                    sql += SqlText(txb_code.Text.Trim()) + "',";
                    sql += SqlNumber(txb_Price.Text) + ",";
                    sql += SqlNumber(txb_reward.Text) + ",";
                    // An empty score is written as 0.
                    if (txb_Score.Text.Trim() == "") sql += "0,'";
                    else sql += SqlNumber(txb_Score.Text) + ",'";
                    sql += SqlText(txb_py.Text.Trim()) + "','";
                    sql += SqlText(txb_Des.Text) + "')";
                    DB.ExecuteNonQuery(sql);
                    MessageBox.Show("添加成功！", "提示");
                }
                else
                {
                    string sql = "update  B_Product set ";
                    sql += "ProductName='" + SqlText(txb_Name.Text.Trim()) + "',";
                    sql += "ClassNo='" + SqlText(Convert.ToString(cmb_Class.SelectedValue)) + "',";
                    sql += "code='" + SqlText(txb_code.Text.Trim()) + "',";
                    sql += "Price=" + SqlNumber(txb_Price.Text) + ",";
                    if (txb_Score.Text.Trim() == "") sql += "Score=0,";
                    else sql += "Score=" + int.Parse(txb_Score.Text) + ",";
                    sql += "reward=" + SqlNumber(txb_reward.Text) + ",";
                    sql += "py='" + SqlText(txb_py.Text.Trim()) + "',";
                    sql += "Des='" + SqlText(txb_Des.Text.Trim()) + "'";
                    sql += " where ProductNo=" + ProductNo;
                    DB.ExecuteNonQuery(sql);
                    MessageBox.Show("修改成功！", "提示");
                }
                Close();
                // Init runs on the Product passed in, after this form has closed.
                product.Init();
            }
        }

        /// <summary>
        /// Also wired to cmb_Class.SelectedIndexChanged, so changing the category reruns the duplicate-name
        /// check.
        /// </summary>
        private void txb_Name_TextChanged(object sender, EventArgs e)
        {
            // txb_py is rewritten on every change, which replaces any manual edit of it.
            txb_py.Text = HzPy.Convert(txb_Name.Text.Trim());
            // With no category there is nothing to check against.
            if (cmb_Class.Text == "") return;
            if (txb_Name.Text.Trim() == PName) { label_alarm.Text = ""; return; }
            string sql = "select * from B_Product where ProductName='" + SqlText(txb_Name.Text.Trim()) + "' and ClassNo='" + SqlText(Convert.ToString(cmb_Class.SelectedValue)) + "'";
            DataTable dt = DB.GetSql(sql);
            if (dt.Rows.Count > 0)
            {
                label_alarm.Text ="该类别下已存在商品:"+ txb_Name.Text.Trim();
            }
            else
            {
                label_alarm.Text = ""; 
            }
        }

        private void btn_Select_Click(object sender, EventArgs e)
        {
            // SelectClass receives cmb_Class itself; ShowDialog blocks until it closes.
            SelectClass selectClass = new SelectClass(cmb_Class);
            selectClass.ShowDialog();
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 根据金额计算比率
        /// </summary>
        public void CountRate()
        {
            //计算提成比例
            
            string price = txb_Price.Text.Trim();
            // A zero or empty price sets both fields to "0", which also avoids a division by zero.
            if (price == "" || decimal.Parse(price) == 0)
            {
                txb_rate.Text = txb_reward.Text = "0";
            }
            else
            {
                string reward = txb_reward.Text.Trim();
                if (reward == "")
                {
                    txb_rate.Text = "";
                }
                else
                {
                    // For example, price 200 and reward 15 give 15 * 100 / 200 = 7.50 percent.
                    decimal rate = decimal.Parse(reward) * 100 / decimal.Parse(price);
                    txb_rate.Text = rate.ToString("F2");
                }
            }
            
        }

        private void txb_reward_Leave(object sender, EventArgs e)
        {
            //计算比率           
            CountRate();
        }

        /// <summary>
        /// 根据比率计算金额
        /// </summary>
        public void CountReward()
        {
            //计提成奖金
            
            string price = txb_Price.Text.Trim();
            // The same zero-price guard as in CountRate.
            if (price == "" || decimal.Parse(price) == 0)
            {
                txb_rate.Text = txb_reward.Text = "0";
            }
            else
            {
                string rate = txb_rate.Text.Trim();
                if (rate == "")
                {
                    txb_reward.Text = "";
                }
                else
                {
                    // For example, price 200 and rate 7.5 give 7.5 * 200 / 100 = 15.00.
                    decimal reward = decimal.Parse(rate) * decimal.Parse(price) / 100;
                    txb_reward.Text = reward.ToString("F2");
                }
            }
            
        }

        private void txb_rate_Leave(object sender, EventArgs e)
        {
            //计算金额
            CountReward();
        }

        /// <summary>
        /// 当最终价格变更后重新计算提成
        /// </summary>
        private void txb_Price_Leave(object sender, EventArgs e)
        {
            // After a price change the rate is kept and the reward follows it. An empty price
            // leaves both fields as they are.
            if (txb_Price.Text != "")
                CountReward();
        }

        private void txb_code_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Accepts ASCII digits, ASCII letters and backspace (8); every other key is
            // suppressed.
            if (e.KeyChar >= '0' && e.KeyChar <= '9' || e.KeyChar >= 'A' && e.KeyChar <= 'Z' || e.KeyChar >= 'a' && e.KeyChar <= 'z' || e.KeyChar == 8)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
            // Characters between U+FF01 and U+FF5E are shifted down by 65248; for example U+FF21
            // becomes U+0041 'A'. The result is accepted only if it is a letter or digit.
            if (e.KeyChar > 0xFF00 && e.KeyChar < 0xFF5F)
            {
                e.KeyChar = (char)(e.KeyChar - 65248);
                e.Handled = !char.IsLetterOrDigit(e.KeyChar);
            }
        }

        private void txb_Score_KeyPress(object sender, KeyPressEventArgs e)
        {
            // char.IsDigit also accepts full-width digits, which the next step turns into ASCII
            // ones.
            if (char.IsDigit(e.KeyChar) || e.KeyChar == 8)
            {
                e.Handled = false;
            }
            else e.Handled = true;
            // Only the character is converted here; Handled keeps the value from the digit check,
            // so other full-width keys stay blocked.
            if (e.KeyChar > 0xFF00 && e.KeyChar < 0xFF5F)
            {
                e.KeyChar = (char)(e.KeyChar - 65248);
            }
        }
    }
}
