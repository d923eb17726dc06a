/*
 * Validates a Florida driver license by matching the layout of its number against the holder's
 * name and birth year, and keeps each step's outcome for a later text report. Check first clears
 * every flag through 初始化成员, then sets the flags one by one and stops at the first failed step, so
 * flags past that point stay null. GetDetailRes reads the same fields, so it only describes the
 * most recent Check call on this instance. Check returns null when there is nothing to judge,
 * false when a needed value or the number layout is missing, and otherwise whether both the name
 * code and the year match.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AG;
using AG.Functional;
using AG.IDFormatValidity;
using LicenseChecking;
using Metadata2;
using solmetix.Utilities;

namespace IDFormatValidity.Rules
{
    /// <summary>
    /// Check U.S. Florida license validity.
    /// </summary>
    [CountryRule("FL", "USA")]
    public class FloridaIdRule : ILicenseChecker
    {
        /// <summary>
        /// 证件不能为null
        /// </summary>
        private bool? _c0_IDCardIsNotNull;

        /// <summary>
        /// 成员MustMatch不为空
        /// </summary>
        private bool? _is_Not_MustMatch;

        /// <summary>
        /// 成员_is_ImageType_Match不为空
        /// </summary>
        private bool? _is_ImageType_Match;

        /// <summary>
        /// 成员_is_Front_ImageF1不为空
        /// </summary>
        private bool? _is_Front_ImageF1;

        /// <summary>
        /// 成员_is_Dcs不为空
        /// </summary>
        private bool? _is_Dcs;

        /// <summary>
        /// 成员_判断身份证前缀不为空
        /// </summary>
        private bool? _判断身份证前缀;

        /// <summary>
        /// 成员_判断LN开始
        /// </summary>
        private bool? _判断LN开始;

        /// <summary>
        /// 成员_判断生日与年份是否匹配
        /// </summary>
        private bool? _判断生日与年份是否匹配;

        /// <summary>
        /// 姓名首字母
        /// </summary>
        private string _姓名首字母 = "";

        /// <summary>
        /// 年份
        /// </summary>
        private string _年份 = "";

        /// <summary>
        /// Each flag stays null until Check reaches the step that sets it, so a null in the
        /// GetDetailRes text means the last Check stopped before that step.
        /// </summary>
        private bool? c0_IDCardIsNotNull
        {
            get { return _c0_IDCardIsNotNull; }
            set { _c0_IDCardIsNotNull = value; }
        }

        private bool? is_Not_MustMatch
        {
            get { return _is_Not_MustMatch; }
            set { _is_Not_MustMatch = value; }
        }

        private bool? is_ImageType_Match
        {
            get { return _is_ImageType_Match; }
            set { _is_ImageType_Match = value; }
        }

        private bool? is_Front_ImageF1
        {
            get { return _is_Front_ImageF1; }
            set { _is_Front_ImageF1 = value; }
        }

        private bool? is_Dcs
        {
            get { return _is_Dcs; }
            set { _is_Dcs = value; }
        }

        private bool? 判断身份证前缀
        {
            get { return _判断身份证前缀; }
            set { _判断身份证前缀 = value; }
        }

        private bool? 判断LN开始
        {
            get { return _判断LN开始; }
            set { _判断LN开始 = value; }
        }

        private bool? 判断生日与年份是否匹配
        {
            get { return _判断生日与年份是否匹配; }
            set { _判断生日与年份是否匹配 = value; }
        }

        private string 姓名首字母
        {
            get { return _姓名首字母; }
            set { _姓名首字母 = value; }
        }

        private string 年份
        {
            get { return _年份; }
            set { _年份 = value; }
        }

/// <summary>
/// Writes one CRLF-terminated line per flag, printing True, False or null, then the two text
/// fields, which stay empty unless Check got as far as the name and year comparisons.
/// </summary>
public string GetDetailRes()
{
    StringBuilder sb = new StringBuilder("");
    sb.Append("证件不能为null：" + (c0_IDCardIsNotNull.HasValue ? c0_IDCardIsNotNull.Value.ToString() : "null") + "\r\n");
    sb.Append("成员MustMatch不为空：" + (is_Not_MustMatch.HasValue ? is_Not_MustMatch.Value.ToString() : "null") + "\r\n");
    sb.Append("成员_is_ImageType_Match不为空：" + (is_ImageType_Match.HasValue ? is_ImageType_Match.Value.ToString() : "null") + "\r\n");
    sb.Append("成员_is_Front_ImageF1不为空：" + (is_Front_ImageF1.HasValue ? is_Front_ImageF1.Value.ToString() : "null") + "\r\n");
    sb.Append("成员_is_Dcs不为空：" + (is_Dcs.HasValue ? is_Dcs.Value.ToString() : "null") + "\r\n");
    sb.Append("成员_判断身份证前缀不为空：" + (判断身份证前缀.HasValue ? 判断身份证前缀.Value.ToString() : "null") + "\r\n");
    sb.Append("成员_判断LN开始：" + (判断LN开始.HasValue ? 判断LN开始.Value.ToString() : "null") + "\r\n");
    sb.Append("成员_判断生日与年份是否匹配：" + (判断生日与年份是否匹配.HasValue ? 判断生日与年份是否匹配.Value.ToString() : "null") + "\r\n");
    sb.Append(姓名首字母 + "\r\n");
    sb.Append(年份 + "\r\n");
    return sb.ToString();
}

        /// <summary>
        /// Runs at the start of every Check so that no flag or text from an earlier call shows up
        /// in this call's report.
        /// </summary>
        private void 初始化成员()
        {
            c0_IDCardIsNotNull = null;
            is_Not_MustMatch = null;
            is_ImageType_Match = null;
            is_Front_ImageF1 = null;
            is_Dcs = null;
            判断身份证前缀 = null;
            判断LN开始 = null;
            判断生日与年份是否匹配 = null;
            姓名首字母 = "";
            年份 = "";
        }
        
        /// <summary>
        /// Checks license validity
        /// </summary>
        /// <param name="fields">ISupportedFields instance</param>
        /// <returns></returns>
        public bool? Check(ISupportedFields fields)
        {
            //第1步：初始化成员变量
            初始化成员();
            //第2步：检查参数
            if(fields == null)
            {
                // A null fields object is the only case that sets this flag to false, and the
                // result is null, not false.
                c0_IDCardIsNotNull = false;
                return null;
            }
            c0_IDCardIsNotNull = true;

            var company = IDCardHelper.Return(FuncHelper.With(fields, i => i.IssuedBy), null);
            // The issuer must equal florida, ignoring case under the invariant culture. A null
            // issuer also fails here and returns null.
            if(!("florida".Equals(company, StringComparison.InvariantCultureIgnoreCase)))
            {
                is_Not_MustMatch = false;
                return null;
            }
            is_Not_MustMatch = true;//字段验证通过

            var birthDate = IDCardHelper.Return(FuncHelper.With(fields, f => f.Birthdate), default(DateTime?));
            var licNo = IDCardHelper.Return(FuncHelper.With(fields, i => i.LicenseNumber), null);
            // Both presence flags are set before either value is tested, so when both are missing
            // the report shows both as False.
            is_ImageType_Match = birthDate.HasValue;
            is_Front_ImageF1 = licNo != null;
            if (licNo == null)
            {
                return false;
            }
            if(!birthDate.HasValue)
            {
                return false;
            }

            // Expects 19 characters: a letter, two digits (year1), a letter, two digits (year2),
            // three digits, two digits, then eight digits. For A12B851234512345678, year1 is 12
            // and year2 is 85.
            var m1 = Regex.Match(licNo, @"^[a-zA-Z](?<year1>\d\d)[a-zA-Z](?<year2>\d\d)\d{3}(\d\d)\d{8}$");
            判断身份证前缀 = m1.Success;

            if(!m1.Success)
            {
                return false;
            }
            var caoyin = m1.Groups["year1"].Value;
            var tian = m1.Groups["year2"].Value;

            var lastName = IDCardHelper.Return(IDCardHelper.EncodedOrInferred(FuncHelper.With(fields, f => f.LastName)), null);
            var firstName = IDCardHelper.Return(IDCardHelper.EncodedOrInferred(FuncHelper.With(fields, f => f.FirstName)), null);
            //第5步：核对数据是否正确
            var b = string.IsNullOrEmpty(lastName);
            // is_Dcs is false for a null or an empty last name, but only null stops here. An empty
            // last name goes on to the name comparison.
            is_Dcs = !b;
            if(lastName == null)
            {
                return false;
            }
            // Up to three codes are tried against year1 in turn: lastName.ToSoundex(), then
            // Soundex.Generate(lastName), then the first-name code sou. s keeps the last code
            // tried, and that code decides the name result.
            var nameCode = lastName.ToSoundex();
            var s = nameCode == null ? "" : nameCode.ToString();
            var sou = Soundex.Generate(firstName);
            if(!s.Equals(caoyin))
            {
                s = Soundex.Generate(lastName);
                if (!s.Equals(caoyin))
                {
                    if(!string.IsNullOrEmpty(firstName))
                    {          
                        // The first-name code is used only when the first character of the first
                        // name equals the first character of the license number, compared
                        // case-sensitively as chars.
                        if (firstName[0].Equals(licNo[0]))
                        {
                            s = sou;
                        }
                    }  
                }  
            }

            //检查全名 - "姓氏首字母 or Soundex(姓氏)"
            var a = s.Equals(caoyin);
            // a is the name result. Check returns true only when a and the year result c both
            // hold.
            判断LN开始 = a;
            // Records the final code and year1 for the report.
            姓名首字母 = "姓名首字母：" + s + " or Soundex姓名：" + caoyin;

            //检查年份：Year(出生日期)后两位
            var c = new string(birthDate.Value.Year.ToString().Skip(2).ToArray()) == tian;
            // c compares the birth year's digits after the first two with year2. For a birth year
            // of 1985 that gives 85, so the A12B851234512345678 example passes this step.
            判断生日与年份是否匹配 = c;
            年份 = "Year(出生日期)后两位：" + new string(birthDate.Value.Year.ToString().Skip(2).ToArray()) + " or 卡号的出生年份：" + tian;

            //最后返回结果
            return a && c;
        }

    }
}
