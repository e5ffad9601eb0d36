/*
 * Fills and prints receipt layouts for a member and sales system through the daReport
 * DaPrintDocument class. The Make* methods read a .config template under PrintConfig, replace the
 * {Report_Title} placeholder with a screen title, and write the result to a same-named .xml beside
 * it. The Print* and *Report methods load an .xml layout from Application.StartupPath, fill a
 * Hashtable of named parameters, sometimes attach a DataTable named PRODUCT_INFO, and print
 * SysInfo.PrintReportNum copies. Some of them first read the member's current balance, bonus or
 * remaining times with SQL built by string concatenation and passed to DB.GetSql. Most then print
 * a separate footer job through PrintBottom or PrintBottom2.
 */
using System;
using System.Text;
using System.Data;

using daReport;
using System.Windows.Forms;
using System.IO;
using System.Collections;

namespace BRITEVEX.Common
{
    /// <summary>
    /// A static-only helper with no fields of its own. Shared values come from SysInfo (company
    /// name, phone, copy count) and Global (edition flag, organisation name), which must be set
    /// before any print method runs.
    /// </summary>
    class Report
    {
        //替换原生报表模板中的标题为当前界面标题
        public static void MakeCreateMemberPrintReportXMLTemplate(string strReportTitle,string strAppPath)
        {
            // The template is looked up under strAppPath, while the print methods read from
            // Application.StartupPath, so the generated file is what gets printed only when both
            // paths are the same folder.
            string strTemplatePath = strAppPath + @"\PrintConfig\PrintTemplate_CreateMember.config";//原始模板路径
            // A missing source template makes the method return silently, and any .xml generated
            // earlier stays in place unchanged.
            if (File.Exists(strTemplatePath))
            {
                string strTemplateXML = string.Empty;
                // The whole template is read into memory as UTF-8, and the reader is closed before
                // the output file is opened.
                using (StreamReader sr = new StreamReader(strTemplatePath, System.Text.Encoding.UTF8))
                {
                    strTemplateXML = sr.ReadToEnd();
                }
                // Every occurrence of the placeholder is replaced, not only the first, and a null
                // title removes the placeholder. For example, a template containing
                // "{Report_Title}" twice, with the title "会员开卡", yields that title in both places.
                strTemplateXML = strTemplateXML.Replace("{Report_Title}", strReportTitle);

                // Passing false overwrites the output file rather than appending to it, so calling
                // the method again always starts from the pristine .config and never from an
                // already-substituted .xml.
                using (StreamWriter sw = new StreamWriter(strAppPath + @"\PrintConfig\PrintTemplate_CreateMember.xml", false, System.Text.Encoding.UTF8))
                {
                    sw.Write(strTemplateXML);
                }
            }
        }

        //替换原生报表模板中的标题为当前界面标题
        public static void MakeDealPrintReportXMLTemplate_DealTimes(string strReportTitle, string strAppPath)
        {
            // Same substitution as the member template, for the deal-times layout.
            // PrintDealReport_DealTimes loads the .xml written here.
            string strTemplatePath = strAppPath + @"\PrintConfig\PrintTemplate_Deal_DealTimes.config";//原始模板路径
            if (File.Exists(strTemplatePath))
            {
                string strTemplateXML = string.Empty;
                using (StreamReader sr = new StreamReader(strTemplatePath, System.Text.Encoding.UTF8))
                {
                    strTemplateXML = sr.ReadToEnd();
                }
                strTemplateXML = strTemplateXML.Replace("{Report_Title}", strReportTitle);

                using (StreamWriter sw = new StreamWriter(strAppPath + @"\PrintConfig\PrintTemplate_Deal_DealTimes.xml", false, System.Text.Encoding.UTF8))
                {
                    sw.Write(strTemplateXML);
                }
            }
        }

        //替换原生报表模板中的标题为当前界面标题
        public static void MakeDealPrintReportXMLTemplate_InputMoney(string strReportTitle, string strAppPath)
        {
            // Same substitution for the money-input layout. PrintDealReport_InputMoney loads the
            // .xml written here.
            string strTemplatePath = strAppPath + @"\PrintConfig\PrintTemplate_Deal_InputMoney.config";//原始模板路径
            if (File.Exists(strTemplatePath))
            {
                string strTemplateXML = string.Empty;
                using (StreamReader sr = new StreamReader(strTemplatePath, System.Text.Encoding.UTF8))
                {
                    strTemplateXML = sr.ReadToEnd();
                }
                strTemplateXML = strTemplateXML.Replace("{Report_Title}", strReportTitle);

                using (StreamWriter sw = new StreamWriter(strAppPath + @"\PrintConfig\PrintTemplate_Deal_InputMoney.xml", false, System.Text.Encoding.UTF8))
                {
                    sw.Write(strTemplateXML);
                }
            }
        }

        //替换原生报表模板中的标题为当前界面标题
        public static void MakeDealPrintReportXMLTemplate_Product(string strReportTitle, string strAppPath)
        {
            // Same substitution for the product-sale layout PrintTemplate_Deal_Product.
            string strTemplatePath = strAppPath + @"\PrintConfig\PrintTemplate_Deal_Product.config";//原始模板路径
            if (File.Exists(strTemplatePath))
            {
                string strTemplateXML = string.Empty;
                using (StreamReader sr = new StreamReader(strTemplatePath, System.Text.Encoding.UTF8))
                {
                    strTemplateXML = sr.ReadToEnd();
                }
                strTemplateXML = strTemplateXML.Replace("{Report_Title}", strReportTitle);

                using (StreamWriter sw = new StreamWriter(strAppPath + @"\PrintConfig\PrintTemplate_Deal_Product.xml", false, System.Text.Encoding.UTF8))
                {
                    sw.Write(strTemplateXML);
                }
            }
        }
        //替换原生报表模板中的标题为当前界面标题
        public static void MakeDealPrintReportXMLTemplate_Product2(string strReportTitle, string strAppPath)
        {
            // Same substitution for the second product-sale layout PrintTemplate_Deal_Product2.
            string strTemplatePath = strAppPath + @"\PrintConfig\PrintTemplate_Deal_Product2.config";//原始模板路径
            if (File.Exists(strTemplatePath))
            {
                string strTemplateXML = string.Empty;
                using (StreamReader sr = new StreamReader(strTemplatePath, System.Text.Encoding.UTF8))
                {
                    strTemplateXML = sr.ReadToEnd();
                }
                strTemplateXML = strTemplateXML.Replace("{Report_Title}", strReportTitle);

                using (StreamWriter sw = new StreamWriter(strAppPath + @"\PrintConfig\PrintTemplate_Deal_Product2.xml", false, System.Text.Encoding.UTF8))
                {
                    sw.Write(strTemplateXML);
                }
            }
        }
        //替换原生报表模板中的标题为当前界面标题
        public static void MakeMemberChargePrintReportXMLTemplate(string strReportTitle, string strAppPath)
        {
            // Same substitution for the member-charge layout PrintTemplate_MemberCharge.
            string strTemplatePath = strAppPath + @"\PrintConfig\PrintTemplate_MemberCharge.config";//原始模板路径
            if (File.Exists(strTemplatePath))
            {
                string strTemplateXML = string.Empty;
                using (StreamReader sr = new StreamReader(strTemplatePath, System.Text.Encoding.UTF8))
                {
                    strTemplateXML = sr.ReadToEnd();
                }
                strTemplateXML = strTemplateXML.Replace("{Report_Title}", strReportTitle);

                using (StreamWriter sw = new StreamWriter(strAppPath + @"\PrintConfig\PrintTemplate_MemberCharge.xml", false, System.Text.Encoding.UTF8))
                {
                    sw.Write(strTemplateXML);
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal. For example,
        /// O'Neil becomes O''Neil. A null value stays null, and concatenating it yields an empty
        /// literal.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Prints a new-member slip from CreateMember.xml, then the shared footer. No database
        /// lookup is made, so every value shown comes from the arguments and SysInfo.
        /// </summary>
        public static void PrintCreateMemberReport(string memberno, string membername,
                                                         string membertype,string phone,string strOperator)
        {
            DaPrintDocument pd = new DaPrintDocument();
            // The layout is loaded before parameters are set, and every print method in this class
            // keeps that order.
            pd.setXML(Application.StartupPath + @"\PrintConfig\CreateMember.xml");
            // Hashtable.Add throws on a repeated key, so each parameter name may be added only
            // once per document.
            Hashtable hParamTable = new Hashtable();
            hParamTable.Add("para_member_no", memberno);
            hParamTable.Add("para_member_name", membername);
            hParamTable.Add("para_member_type", membertype);
            hParamTable.Add("para_phone", phone);
            hParamTable.Add("para_operator", strOperator);
            // The timestamp is taken when the slip prints, to the minute, and not when the member
            // was created.
            hParamTable.Add("para_datetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            hParamTable.Add("para_company", SysInfo.CompanyName);
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            pd.SetParameters(hParamTable);
            // The copy count is converted to a short. A value that cannot be converted throws
            // here, before anything prints.
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);
            pd.Print();

            // The footer is a separate print job with its own copy count, so each copy of the slip
            // is followed by footer copies rather than joined to them.
            PrintBottom();
        }

        /// <summary>
        /// Prints a times-deduction receipt from the generated PrintTemplate_Deal_DealTimes.xml.
        /// Its title is whatever MakeDealPrintReportXMLTemplate_DealTimes last wrote. No footer is
        /// printed, and the timestamp includes seconds.
        /// </summary>
        public static void PrintDealReport_DealTimes(string strOperator,string para_KOUCHU_CISHU, string para_SEHNGYU_CISHU
                                                    , string para_GET_BONUS,string para_COMMENT,string strMemberId)
        {
            DaPrintDocument pd = new DaPrintDocument();
            pd.setXML(Application.StartupPath + @"\PrintConfig\PrintTemplate_Deal_DealTimes.xml");
            Hashtable hParamTable = new Hashtable();

            hParamTable.Add("para_member_no", strMemberId);
            hParamTable.Add("para_KOUCHU_CISHU", para_KOUCHU_CISHU);
            hParamTable.Add("para_SEHNGYU_CISHU", para_SEHNGYU_CISHU);
            hParamTable.Add("para_GET_BONUS", para_GET_BONUS);
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            hParamTable.Add("para_COMMENT", para_COMMENT);            
            hParamTable.Add("para_operator", strOperator);
            hParamTable.Add("para_datetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            pd.SetParameters(hParamTable);
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);
            pd.Print();
        }

        /// <summary>
        /// Prints a money-payment receipt from the generated PrintTemplate_Deal_InputMoney.xml,
        /// passing every amount through as the caller formatted it. Like the deal-times receipt, it
        /// has no footer and uses a timestamp with seconds.
        /// </summary>
        public static void PrintDealReport_InputMoney(string strOperator, string para_YINGSHOU_MONEY, string para_SHISHOU_MONEY
                                                   , string para_YOUHUI_MONEY, string para_KOUCHU_CARD_BALANCE, string para_SHISHOU_CASH,
                                                    string para_RETRUN_MONEY, string para_GET_BONUS,
                                                   string para_MEMBER_BLANCE, string para_COMMENT, string strMemberId)
        {
            DaPrintDocument pd = new DaPrintDocument();
            pd.setXML(Application.StartupPath + @"\PrintConfig\PrintTemplate_Deal_InputMoney.xml");
            Hashtable hParamTable = new Hashtable();

            hParamTable.Add("para_member_no", strMemberId);
            hParamTable.Add("para_YINGSHOU_MONEY", para_YINGSHOU_MONEY);
            hParamTable.Add("para_SHISHOU_MONEY", para_SHISHOU_MONEY);
            hParamTable.Add("para_YOUHUI_MONEY", para_YOUHUI_MONEY);
            hParamTable.Add("para_KOUCHU_CARD_BALANCE", para_KOUCHU_CARD_BALANCE);
            hParamTable.Add("para_SHISHOU_CASH", para_SHISHOU_CASH);
            hParamTable.Add("para_RETRUN_MONEY", para_RETRUN_MONEY);
            hParamTable.Add("para_GET_BONUS", para_GET_BONUS);
            hParamTable.Add("para_MEMBER_BLANCE", para_MEMBER_BLANCE);
            hParamTable.Add("para_COMMENT", para_COMMENT);
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            hParamTable.Add("para_operator", strOperator);
            hParamTable.Add("para_datetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            pd.SetParameters(hParamTable);
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);
            pd.Print();
        }


        /// <summary>
        /// Prints a sale receipt from Sale.xml with its item rows, then the shared footer. The
        /// product table must have productname and amount columns.
        /// </summary>
        public static void PrintDealReport_Product(DataTable dtProductInfo2, string strMemberNo,
                                                           string strOperator,
                                                           string strTotalPrice,
                                                           string strPaiclupMoney,
                                                           string strCharge,
                                                           string para_COMMENT, string para_KOUCHU_CARD_BALANCE,string saleno,string saletime)
        {
            // Works on a copy, so the totals row added below never reaches the caller's table.
            DataTable dtTemp = dtProductInfo2.Copy();
            // The totals row is added only when there are items. The sum is computed before the
            // row is added, so the total does not count itself: amounts 2 and 3 give a row "总计"
            // with 5.
            if (dtTemp.Rows.Count > 0)
            {
                DataRow dr2 = dtTemp.NewRow();
                dr2["productname"] = "总计";
                dr2["amount"] = dtTemp.Compute("sum(amount)", "").ToString();
                dtTemp.Rows.Add(dr2);
            }

            // para_member_balance always receives this fixed text. The looked-up balance travels
            // separately as para_CARD_BALANCE.
            string para_MEMBER_BLANCE2 = "无卡消费";
            string para_MEMBER_BLANCE1 = "";
            // An empty member number skips the lookup, leaving the card balance empty.
            if (strMemberNo != "")
            {
                // Only the first column of the first row is used. If no member matches, the
                // balance stays empty.
                DataTable dtBalance = DB.GetSql("select balance from member where  member_no='" + EscapeSql(strMemberNo) + "'");
                if (dtBalance.Rows.Count > 0)
                    para_MEMBER_BLANCE1 = dtBalance.Rows[0][0].ToString();
            }

            DaPrintDocument pd = new DaPrintDocument();
            // The item table is attached under the name PRODUCT_INFO only when it has rows, so an
            // empty sale prints with no item data at all.
            if (dtTemp.Rows.Count > 0)
            {
                dtTemp.TableName = "PRODUCT_INFO";
                pd.AddData(dtTemp);
            }          
            pd.setXML(Application.StartupPath + @"\PrintConfig\Sale.xml");
            Hashtable hParamTable = new Hashtable();
            // The count excludes the totals row: 3 items plus the total make 4 rows, and 3 is
            // passed. With no rows there is no totals row, and 0 is passed.
            if(dtTemp.Rows.Count>0)
                hParamTable.Add("para_total_product_num", dtTemp.Rows.Count-1);
            else
                hParamTable.Add("para_total_product_num", 0);
            hParamTable.Add("para_total_price", strTotalPrice);
            hParamTable.Add("para_paicl_up_money", strPaiclupMoney);
            hParamTable.Add("para_change_money", strCharge);
            hParamTable.Add("para_operator", strOperator);
            hParamTable.Add("para_member_no", strMemberNo);
            hParamTable.Add("para_member_balance", para_MEMBER_BLANCE2);
            // The sale time comes from the caller and is parsed with the current culture. A null
            // or unparsable value throws before printing.
            hParamTable.Add("para_datetime", DateTime.Parse(saletime).ToString("yyyy-MM-dd HH:mm"));
            hParamTable.Add("para_COMMENT", para_COMMENT);
            hParamTable.Add("para_KOUCHU_CARD_BALANCE", para_KOUCHU_CARD_BALANCE);
            hParamTable.Add("para_CARD_BALANCE", para_MEMBER_BLANCE1);
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            hParamTable.Add("para_saleno", saleno);
            hParamTable.Add("para_company", SysInfo.CompanyName);
            pd.SetParameters(hParamTable);
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);
            pd.Print();

            PrintBottom();
        }
        /// <summary>
        /// Same as PrintDealReport_Product, but it uses Sale2.xml and ends with PrintBottom2, which
        /// repeats the totals in the footer.
        /// </summary>
        public static void PrintDealReport_Product2(DataTable dtProductInfo2, string strMemberNo,
                                                          string strOperator,
                                                          string strTotalPrice,
                                                          string strPaiclupMoney,
                                                          string strCharge,
                                                          string para_COMMENT, string para_KOUCHU_CARD_BALANCE, string saleno, string saletime)
        {
            DataTable dtTemp = dtProductInfo2.Copy();
            if (dtTemp.Rows.Count > 0)
            {
                DataRow dr2 = dtTemp.NewRow();
                dr2["productname"] = "总计";
                dr2["amount"] = dtTemp.Compute("sum(amount)", "").ToString();
                dtTemp.Rows.Add(dr2);
            }

            string para_MEMBER_BLANCE2 = "无卡消费";
            string para_MEMBER_BLANCE1 = "";
            if (strMemberNo != "")
            {
                DataTable dtBalance = DB.GetSql("select balance from member where  member_no='" + EscapeSql(strMemberNo) + "'");
                if (dtBalance.Rows.Count > 0)
                    para_MEMBER_BLANCE1 = dtBalance.Rows[0][0].ToString();
            }

            DaPrintDocument pd = new DaPrintDocument();
            if (dtTemp.Rows.Count > 0)
            {
                dtTemp.TableName = "PRODUCT_INFO";
                pd.AddData(dtTemp);
            }
            pd.setXML(Application.StartupPath + @"\PrintConfig\Sale2.xml");
            Hashtable hParamTable = new Hashtable();
            // The item count is kept as a local so it can be passed on to the footer after
            // printing.
            int p_num = 0;
            if (dtTemp.Rows.Count > 0)
            {
                hParamTable.Add("para_total_product_num", dtTemp.Rows.Count - 1);
                p_num = dtTemp.Rows.Count - 1;
            }
            else
                hParamTable.Add("para_total_product_num", 0);
            hParamTable.Add("para_total_price", strTotalPrice);
            hParamTable.Add("para_paicl_up_money", strPaiclupMoney);
            hParamTable.Add("para_change_money", strCharge);
            hParamTable.Add("para_operator", strOperator);
            hParamTable.Add("para_member_no", strMemberNo);
            hParamTable.Add("para_member_balance", para_MEMBER_BLANCE2);
            hParamTable.Add("para_datetime", DateTime.Parse(saletime).ToString("yyyy-MM-dd HH:mm"));
            hParamTable.Add("para_COMMENT", para_COMMENT);
            hParamTable.Add("para_KOUCHU_CARD_BALANCE", para_KOUCHU_CARD_BALANCE);
            hParamTable.Add("para_CARD_BALANCE", para_MEMBER_BLANCE1);
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            hParamTable.Add("para_saleno", saleno);
            hParamTable.Add("para_company", SysInfo.CompanyName);
            pd.SetParameters(hParamTable);
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);           
            pd.Print();
            // The footer receives the item count, the total price, the paid-up money as cashpay,
            // the card deduction as cardpay, and the looked-up card balance.
            PrintBottom2(p_num.ToString(), strTotalPrice, strPaiclupMoney, para_KOUCHU_CARD_BALANCE, para_MEMBER_BLANCE1);
        }
        /// <summary>
        /// Prints the Bottom2.xml footer with the sale totals passed in as strings, plus the
        /// company phone and a position line.
        /// </summary>
        public static void PrintBottom2(string p_num, string total,string cashpay,string cardpay,string balance)
        {
            DaPrintDocument pd = new DaPrintDocument();
            pd.setXML(Application.StartupPath + @"\PrintConfig\Bottom2.xml");
            Hashtable hParamTable = new Hashtable();
            hParamTable.Add("para_total_product_num", p_num);
            hParamTable.Add("para_total_price", total);
            hParamTable.Add("para_cashpay", cashpay);
            hParamTable.Add("para_cardpay", cardpay);
            hParamTable.Add("para_CARD_BALANCE", balance);
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            // The exact edition string "网络版" selects the organisation name from Global. Any other
            // value, including null, shows the merchant's company name instead.
            if (Global.flag == "网络版")
            {
                hParamTable.Add("para_position", "机构：" + Global.orgname);
            }
            else
            {
                hParamTable.Add("para_position", "商户：" + SysInfo.CompanyName);
            }
            pd.SetParameters(hParamTable);
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);
            pd.Print();
        }

        /// <summary>
        /// Prints the plain Bottom.xml footer. It carries only the company phone and the same
        /// edition-dependent position line as PrintBottom2.
        /// </summary>
        public static void PrintBottom()
        {
            DaPrintDocument pd = new DaPrintDocument();
            pd.setXML(Application.StartupPath + @"\PrintConfig\Bottom.xml");
            Hashtable hParamTable = new Hashtable();
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            if (Global.flag == "网络版")
            {
                hParamTable.Add("para_position", "机构：" + Global.orgname);
            }
            else
            {
                hParamTable.Add("para_position", "商户：" + SysInfo.CompanyName);
            }
            pd.SetParameters(hParamTable);
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);
            pd.Print();
        }

        /// <summary>
        /// Prints a bonus-redemption receipt from Bonus.xml, then the shared footer. The table
        /// needs productname and subscore columns.
        /// </summary>
        public static void PrintDealReport_Bonus(DataTable dtProductInfo2, string strMemberNo,
                                                          string strOperator, string MemberName,
                                                          string totalscore,string bonustime)
        {
            // Unlike the sale receipts, the totals row is added even to an empty table. Summing no
            // rows gives DBNull, whose text is empty, so the table holds just one blank total and
            // the count passed below is 0.
            DataTable dtTemp = dtProductInfo2.Copy();
            DataRow dr2 = dtTemp.NewRow();
            dr2["productname"] = "总计";
            dr2["subscore"] = dtTemp.Compute("sum(subscore)", "").ToString();
            dtTemp.Rows.Add(dr2);

            string para_totalbonus = "";
            if (strMemberNo != "")
            {
                // Reads the member's current Bonus value as stored at print time. An empty member
                // number or a missing row leaves it empty.
                DataTable dtBalance = DB.GetSql("select Bonus from member where  member_no='" + EscapeSql(strMemberNo) + "'");
                if (dtBalance.Rows.Count > 0)
                    para_totalbonus = dtBalance.Rows[0][0].ToString();
            }

            DaPrintDocument pd = new DaPrintDocument();
            dtTemp.TableName = "PRODUCT_INFO";
            pd.AddData(dtTemp);
            pd.setXML(Application.StartupPath + @"\PrintConfig\Bonus.xml");
            Hashtable hParamTable = new Hashtable();
            // Subtracts the totals row, which is always present here. For example, 2 items plus
            // the total make 3 rows, and 2 is passed.
            hParamTable.Add("para_total_product_num", dtTemp.Rows.Count-1);
            hParamTable.Add("para_total_price", totalscore);
            hParamTable.Add("para_company", SysInfo.CompanyName);
            hParamTable.Add("para_totalbonus", para_totalbonus);
            hParamTable.Add("para_operator", strOperator);
            hParamTable.Add("para_member_no", strMemberNo);
            hParamTable.Add("para_member_name", MemberName);
            // The bonus time is parsed from the caller's string with the current culture. A null
            // or invalid value throws.
            hParamTable.Add("para_datetime", DateTime.Parse(bonustime).ToString("yyyy-MM-dd HH:mm"));
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            pd.SetParameters(hParamTable);
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);
            pd.Print();

            PrintBottom();
        }

        /// <summary>
        /// Prints a member-charge receipt from MemberCharge.xml, then the shared footer. The
        /// balance shown is what the database holds when the receipt prints.
        /// </summary>
        public static void PrintMemberChargeReport(string strMemberId, string MemberName, string strAddMoney, string RecCash,
                                                         string strOperator,string opertime)
        {
            string para_balance = "";
            if (strMemberId != "")
            {
                DataTable dtBalance = DB.GetSql("select balance from member where  member_no='" + EscapeSql(strMemberId) + "'");
                if (dtBalance.Rows.Count > 0)
                    para_balance = dtBalance.Rows[0][0].ToString();
            }
            DaPrintDocument pd = new DaPrintDocument();
            pd.setXML(Application.StartupPath + @"\PrintConfig\MemberCharge.xml");
            Hashtable hParamTable = new Hashtable();
            // The arguments are placed as follows: MemberName goes to para_charge_money,
            // strAddMoney to para_charge_dealtimes, and RecCash to para_charge_bonus. Any change
            // to the layout must match these keys.
            hParamTable.Add("para_member_no", strMemberId);
            hParamTable.Add("para_charge_money", MemberName);
            hParamTable.Add("para_charge_dealtimes", strAddMoney);
            hParamTable.Add("para_charge_bonus", RecCash);
            hParamTable.Add("para_operator", strOperator);
            // The operation time is parsed from the caller's string and reformatted to the minute.
            hParamTable.Add("para_datetime", DateTime.Parse(opertime).ToString("yyyy-MM-dd HH:mm"));
            hParamTable.Add("para_company", SysInfo.CompanyName);
            hParamTable.Add("para_balance", para_balance);
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            pd.SetParameters(hParamTable);
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);
            pd.Print();

            PrintBottom();
        }
        /// <summary>
        /// Prints a times-recharge receipt from ChargeTime.xml, then the shared footer. The
        /// remaining times for this member and product come from v_timesum.
        /// </summary>
        public static void ChargeTimeReport(string strMemberId, string MemberName, string product, string strAddMoney, string RecCash,
                                                         string strOperator)
        {
            string totaltimes = "";
            // Unlike the balance lookups, this query runs even for an empty member number. Both
            // values are quote-doubled before concatenation.
            DataTable dt = DB.GetSql("select times from v_timesum where memberno='" + EscapeSql(strMemberId) + "' and productname='" + EscapeSql(product) + "'");
            // The first row's first column is used. With no match, the remaining-times field
            // prints empty.
            if (dt.Rows.Count > 0)
            {
                totaltimes = dt.Rows[0][0].ToString();
            }
            DaPrintDocument pd = new DaPrintDocument();
            pd.setXML(Application.StartupPath + @"\PrintConfig\ChargeTime.xml");
            Hashtable hParamTable = new Hashtable();
            hParamTable.Add("para_member_no", strMemberId);
            // The same key placement as the charge receipt applies: the member name goes under
            // para_charge_money, strAddMoney under para_charge_dealtimes, and RecCash under
            // para_charge_bonus.
            hParamTable.Add("para_charge_money", MemberName);
            hParamTable.Add("para_product", product);
            hParamTable.Add("para_charge_dealtimes", strAddMoney);
            hParamTable.Add("para_totaltimes", totaltimes);
            hParamTable.Add("para_company", SysInfo.CompanyName);
            hParamTable.Add("para_charge_bonus", RecCash);
            hParamTable.Add("para_operator", strOperator);
            hParamTable.Add("para_datetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            pd.SetParameters(hParamTable);
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);
            pd.Print();

            PrintBottom();
        }

        /// <summary>
        /// Prints a times-consumption receipt from ConsumeTime.xml, then the shared footer. The
        /// parameters and lookup match ChargeTimeReport, so the two receipts differ only in their
        /// layout file.
        /// </summary>
        public static void ConsumeTimeReport(string strMemberId, string MemberName, string product, string strAddMoney, string RecCash,
                                                         string strOperator)
        {
            string totaltimes = "";
            // Remaining times are read after the consumption has been recorded elsewhere, so the
            // receipt shows whatever v_timesum holds at print time.
            DataTable dt = DB.GetSql("select times from v_timesum where memberno='" + EscapeSql(strMemberId) + "' and productname='" + EscapeSql(product) + "'");
            if (dt.Rows.Count > 0)
            {
                totaltimes = dt.Rows[0][0].ToString();
            }
            DaPrintDocument pd = new DaPrintDocument();
            pd.setXML(Application.StartupPath + @"\PrintConfig\ConsumeTime.xml");
            Hashtable hParamTable = new Hashtable();
            hParamTable.Add("para_member_no", strMemberId);
            hParamTable.Add("para_charge_money", MemberName);
            hParamTable.Add("para_product", product);
            hParamTable.Add("para_charge_dealtimes", strAddMoney);
            hParamTable.Add("para_totaltimes", totaltimes);
            hParamTable.Add("para_company", SysInfo.CompanyName);
            hParamTable.Add("para_charge_bonus", RecCash);
            hParamTable.Add("para_operator", strOperator);
            // The timestamp is the print time, not a time passed in by the caller, unlike the
            // sale, bonus and charge receipts.
            hParamTable.Add("para_datetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            hParamTable.Add("para_company_tel", SysInfo.ReportTel);
            pd.SetParameters(hParamTable);
            pd.PrinterSettings.Copies = Convert.ToInt16(SysInfo.PrintReportNum);
            pd.Print();

            PrintBottom();
        }
    }
}
