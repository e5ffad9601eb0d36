/*
 * Holds one member's record as a plain set of read/write properties, with no behaviour beyond
 * storing values. Most string properties share one setter rule: null or an empty string is stored
 * as null, and anything else is stored unchanged. Before any assignment, the fields that start as
 * string.Empty read back as "", while the two birthday fields and the password read back as null.
 * DiscountPercent and UserGradeName skip the rule and keep whatever they are given. The numeric
 * and date properties accept any value without range checks.
 */
using System;

namespace BRITEVEX.Common
{
    /// <summary>
    /// No constructor is declared, so the field initializers are the whole starting state. For
    /// example, a new instance reads Address as "", UserGrade as -1 and BirthdayYear as null.
    /// </summary>
    internal class Member
    {
        #region Private fields

        /// <summary>
        /// 住址
        /// </summary>
        private string m_strAddress = string.Empty;

        /// <summary>
        /// 预留账户数值
        /// </summary>
        private decimal m_fBalance = 0m;

        /// <summary>
        /// 积分
        /// </summary>
        private int m_nBonus = 0;

        /// <summary>
        /// 备注
        /// </summary>
        private string m_strComment = string.Empty;

        /// <summary>
        /// 单位
        /// </summary>
        private string m_strCompany = string.Empty;

        /// <summary>
        /// 会员自定义字段c1
        /// </summary>
        private string m_strCustomC1 = string.Empty;

        /// <summary>
        /// 会员自定义字段c2
        /// </summary>
        private string m_strCustomC2 = string.Empty;

        /// <summary>
        /// 会员自定义字段c3
        /// </summary>
        private string m_strCustomC3 = string.Empty;

        /// <summary>
        /// 会员自定义字段c4
        /// </summary>
        private string m_strCustomC4 = string.Empty;

        /// <summary>
        /// 打折百分比
        /// </summary>
        private string m_strDiscountPercent = string.Empty;

        /// <summary>
        /// 保存卡号
        /// </summary>
        private string m_strIDCardNo = string.Empty;

        /// <summary>
        /// 保存卡类型
        /// </summary>
        private string m_strIdCardType = string.Empty;

        /// <summary>
        /// 离开交易次数
        /// </summary>
        private int m_nLeaveDealTimes = 0;

        /// <summary>
        /// Email
        /// </summary>
        private string m_strMail = string.Empty;

        /// <summary>
        /// 会员编号
        /// </summary>
        private string m_strMemberId = string.Empty;

        /// <summary>
        /// 姓名
        /// </summary>
        private string m_strMemberName = string.Empty;

        /// <summary>
        /// 保存会员开卡的状态
        /// </summary>
        private string m_strMemberState = string.Empty;

        /// <summary>
        /// 电话
        /// </summary>
        private string m_strMemberTel = string.Empty;

        /// <summary>
        /// 联系电话
        /// </summary>
        private string m_strMobile = string.Empty;

        /// <summary>
        /// QQ
        /// </summary>
        private string m_strQQ = string.Empty;

        /// <summary>
        /// 性别
        /// </summary>
        private string m_strSex = string.Empty;

        /// <summary>
        /// 会员等级
        /// </summary>
        private int m_nUserGrade = -1;

        /// <summary>
        /// 会员级别的名称
        /// </summary>
        private string m_strUserGradeName = string.Empty;

        /// <summary>
        /// 会员有效期的开始日期
        /// </summary>
        private DateTime m_dtValidityDate = System.DateTime.Now;

        /// <summary>
        /// 出生年月日
        /// </summary>
        private string m_strBirthdayMonthAndDay;

        /// <summary>
        /// 出生年
        /// </summary>
        private string m_strBirthdayYear;

        /// <summary>
        /// 持卡人密码
        /// </summary>
        private string m_strPassword;

        #endregion

        #region 公共属性

        /// <summary>
        /// 住址
        /// </summary>
        public string Address
        {
            get
            {
                // Returns "" until the setter runs, because the field starts as string.Empty.
                // After any assignment it returns either null or a non-empty string.
                return m_strAddress;
            }
            set
            {
                // Null and "" both become null here, so assigning "" reads back as null, not "". A
                // string of spaces such as " " is not empty and is kept as given.
                if (string.IsNullOrEmpty(value)) m_strAddress = null;
                else
                {
                    m_strAddress = value;
                }
            }
        }

        /// <summary>
        /// 预留账户数值
        /// </summary>
        public decimal Balance
        {
            // A decimal with no rounding or sign check, so a value such as -12.50 is stored and
            // returned exactly.
            get
            {
                return m_fBalance;
            }
            set
            {
                m_fBalance = value;
            }
        }


        /// <summary>
        /// 保存出生年月日
        /// </summary>
        public string BirthdayMonthAndDay
        {
            get
            {
                // The backing field has no initializer, so this returns null on a new instance,
                // unlike Address, which returns "".
                return m_strBirthdayMonthAndDay;
            }
            set
            {
                // Same empty-to-null rule. The text is not parsed, so any string, such as "0230"
                // or "Feb 30", is accepted as it is.
                if (string.IsNullOrEmpty(value)) m_strBirthdayMonthAndDay = null;
                else
                {
                    m_strBirthdayMonthAndDay = value;
                }
            }
        }

        /// <summary>
        /// 保存出生年
        /// </summary>
        public string BirthdayYear
        {
            get
            {
                // Also starts as null, because its field has no initializer.
                return m_strBirthdayYear;
            }
            set
            {
                // Set independently of BirthdayMonthAndDay. Nothing checks that the text is
                // numeric or that the two parts agree.
                if (string.IsNullOrEmpty(value)) m_strBirthdayYear = null;
                else
                {
                    m_strBirthdayYear = value;
                }
            }
        }

        /// <summary>
        /// 积分
        /// </summary>
        public int Bonus
        {
            get
            {
                // Returns the stored int as is; nothing here adds to it or limits it.
                return m_nBonus;
            }
            set
            {
                // Negative values are stored as given; there is no lower bound.
                m_nBonus = value;
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment
        {
            get
            {
                return m_strComment;
            }
            set
            {
                // Same empty-to-null rule as the other text properties, so a blank comment reads
                // back as null.
                if (string.IsNullOrEmpty(value)) m_strComment = null;
                else
                {
                    m_strComment = value;
                }
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Company
        {
            get
            {
                return m_strCompany;
            }
            set
            {
                // A blank company name is kept as null, not "".
                if (string.IsNullOrEmpty(value)) m_strCompany = null;
                else
                {
                    m_strCompany = value;
                }
            }
        }

        /// <summary>
        /// 会员自定义字段c1
        /// </summary>
        public string CustomC1
        {
            get
            {
                return m_strCustomC1;
            }
            set
            {
                // CustomC1 to CustomC4 each apply this rule on their own. Clearing one does not
                // affect the others.
                if (string.IsNullOrEmpty(value)) m_strCustomC1 = null;
                else
                {
                    m_strCustomC1 = value;
                }
            }
        }

        /// <summary>
        /// 会员自定义字段c2
        /// </summary>
        public string CustomC2
        {
            get
            {
                return m_strCustomC2;
            }
            set
            {
                if (string.IsNullOrEmpty(value)) m_strCustomC2 = null;
                else
                {
                    m_strCustomC2 = value;
                }
            }
        }

        /// <summary>
        /// 会员自定义字段c3
        /// </summary>
        public string CustomC3
        {
            get
            {
                return m_strCustomC3;
            }
            set
            {
                if (string.IsNullOrEmpty(value)) m_strCustomC3 = null;
                else
                {
                    m_strCustomC3 = value;
                }
            }
        }

        /// <summary>
        /// 会员自定义字段c4
        /// </summary>
        public string CustomC4
        {
            get
            {
                return m_strCustomC4;
            }
            set
            {
                if (string.IsNullOrEmpty(value)) m_strCustomC4 = null;
                else
                {
                    m_strCustomC4 = value;
                }
            }
        }

        /// <summary>
        /// 打折百分比
        /// </summary>
        public string DiscountPercent
        {
            get
            {
                // Starts as "" and, unlike its neighbours, can also return null if null is
                // assigned.
                return m_strDiscountPercent;
            }
            set
            {
                // Stored exactly as given: "" stays "" and null stays null. The value is text, so
                // "85" and "8.5%" are both accepted. Any caller that converts it to a number has
                // to handle text that is not numeric.
                m_strDiscountPercent = value;
            }
        }

        /// <summary>
        /// 保存卡号
        /// </summary>
        public string IDCardNo
        {
            get
            {
                return m_strIDCardNo;
            }
            set
            {
                // Assigning "" gives null, so a later check against string.Empty will not match.
                // Use string.IsNullOrEmpty to detect a missing card number.
                if (string.IsNullOrEmpty(value)) m_strIDCardNo = null;
                else
                {
                    m_strIDCardNo = value;
                }
            }
        }

        /// <summary>
        /// 保存卡类型
        /// </summary>
        public string IdCardType
        {
            get
            {
                return m_strIdCardType;
            }
            set
            {
                // The card type is kept independently of IDCardNo. Either one can be null while
                // the other holds text.
                if (string.IsNullOrEmpty(value)) m_strIdCardType = null;
                else
                {
                    m_strIdCardType = value;
                }
            }
        }

        /// <summary>
        /// 离开交易次数
        /// </summary>
        public int LeaveDealTimes
        {
            get
            {
                return m_nLeaveDealTimes;
            }
            set
            {
                // Stored as given, with no lower bound; for example, -1 is kept.
                m_nLeaveDealTimes = value;
            }
        }

        /// <summary>
        /// Email
        /// </summary>
        public string Mail
        {
            get
            {
                return m_strMail;
            }
            set
            {
                if (string.IsNullOrEmpty(value)) m_strMail = null;
                else
                {
                    m_strMail = value;
                }
            }
        }

        /// <summary>
        /// 会员编号
        /// </summary>
        public string MemberId
        {
            get
            {
                return m_strMemberId;
            }
            set
            {
                // After an empty assignment this reads as null, so code that compares it with ""
                // to detect a missing id sees false. string.IsNullOrEmpty covers both the starting
                // "" and the later null.
                if (string.IsNullOrEmpty(value)) m_strMemberId = null;
                else
                {
                    m_strMemberId = value;
                }
            }
        }

        /// <summary>
        /// 姓名
        /// </summary>
        public string MemberName
        {
            get
            {
                return m_strMemberName;
            }
            set
            {
                // Same rule: a blank name becomes null, not "".
                if (string.IsNullOrEmpty(value)) m_strMemberName = null;
                else
                {
                    m_strMemberName = value;
                }
            }

        }

        /// <summary>
        /// 保存会员开卡的状态
        /// </summary>
        public string MemberState
        {
            get
            {
                return m_strMemberState;
            }
            set
            {
                // The state is free text and is not checked against any fixed set of values.
                if (string.IsNullOrEmpty(value)) m_strMemberState = null;
                else
                {
                    m_strMemberState = value;
                }
            }
        }

        /// <summary>
        /// 电话
        /// </summary>
        public string MemberTel
        {
            get
            {
                return m_strMemberTel;
            }
            set
            {
                // Kept separately from Mobile; assigning one does not change the other.
                if (string.IsNullOrEmpty(value)) m_strMemberTel = null;
                else
                {
                    m_strMemberTel = value;
                }
            }
        }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string Mobile
        {
            get
            {
                return m_strMobile;
            }
            set
            {
                if (string.IsNullOrEmpty(value)) m_strMobile = null;
                else
                {
                    m_strMobile = value;
                }
            }
        }

        /// <summary>
        /// 持卡人密码
        /// </summary>
        public string Password
        {
            get
            {
                // Starts as null, because the field has no initializer, and afterwards returns
                // exactly the text that was assigned.
                return m_strPassword;
            }
            set
            {
                // Same empty-to-null rule. Any non-empty string is stored with no change to its
                // content.
                if (string.IsNullOrEmpty(value)) m_strPassword = null;
                else
                {
                    m_strPassword = value;
                }
            }
        }

        /// <summary>
        /// QQ
        /// </summary>
        public string QQ
        {
            get
            {
                return m_strQQ;
            }
            set
            {
                // A blank value becomes null, as in the other contact fields.
                if (string.IsNullOrEmpty(value)) m_strQQ = null;
                else
                {
                    m_strQQ = value;
                }
            }
        }

        /// <summary>
        /// 性别
        /// </summary>
        public string Sex
        {
            get
            {
                return m_strSex;
            }
            set
            {
                // Free text with no fixed set of allowed values; any non-empty string is kept.
                if (string.IsNullOrEmpty(value)) m_strSex = null;
                else
                {
                    m_strSex = value;
                }
            }
        }

        /// <summary>
        /// 会员等级
        /// </summary>
        public int UserGrade
        {
            get
            {
                // A new instance returns -1 until a grade is assigned. An assigned -1 looks the
                // same as one that was never set.
                return m_nUserGrade;
            }
            set
            {
                // No range check, so any int is stored.
                m_nUserGrade = value;
            }
        }

        /// <summary>
        /// 会员级别的名称
        /// </summary>
        public string UserGradeName
        {
            get
            {
                // Starts as "". Nothing links it to UserGrade, so the name and the number can
                // disagree.
                return m_strUserGradeName;
            }
            set
            {
                // Stored exactly as given, without the empty-to-null rule, so "" stays "".
                m_strUserGradeName = value;
            }
        }

        /// <summary>
        /// 会员有效期的开始日期
        /// </summary>
        public DateTime ValidityDate
        {
            get
            {
                // The default is DateTime.Now, read when the instance is built, so it is local
                // time and includes the time of day. Two members created at different moments
                // therefore start with different values.
                return m_dtValidityDate;
            }
            set
            {
                // Any DateTime is accepted, including DateTime.MinValue or a date in the past.
                // Nothing compares it with another date.
                m_dtValidityDate = value;
            }
        }
        #endregion

    }
}
