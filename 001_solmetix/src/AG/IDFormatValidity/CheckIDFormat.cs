/*
 * Builds a table of ID format records and uses it to judge whether a license number fits its
 * issuer or jurisdiction. The constructor first creates one checker for each type in the executing
 * assembly that carries CountryRuleAttribute. It then parses tab-separated rows from a message
 * string into records, attaching to each the checker whose type name matches the row's fifth
 * column. ValidateFormat selects records by issuer, jurisdiction or both for the document type. It
 * returns true when any attached checker accepts the fields, otherwise the result of matching the
 * number against the patterns of records that have no checker, and null when it cannot judge.
 */
using AG.Functional;
using LicenseChecking;
using Messages;
using Metadata2;
using StringPool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace AG.IDFormatValidity
{
	public class CheckIDFormat
	{
		private readonly List<IDFormat> records;

		private readonly List<NamedChecker> validators;

		private string detail;

		private string Detail
		{
			[CompilerGenerated]
			get
			{
				return detail;
			}
			[CompilerGenerated]
			set
			{
				detail = value;
			}
		}

		/// <summary>
		/// The type's full name is used to create the checker instance, and its short type name
		/// becomes the checker name that LoadRecords matches against the table.
		/// </summary>
		private List<NamedChecker> LoadValidators()
		{
			return (from p in (from type in Assembly.GetExecutingAssembly().GetTypes()
			select new TypeAttributePair<Type, CountryRuleAttribute>(type, (CountryRuleAttribute)Attribute.GetCustomAttribute(type, typeof(CountryRuleAttribute))))
			where p.GetAttribute() != null && p.type.FullName != null
			select new NamedChecker((ILicenseChecker)Assembly.GetExecutingAssembly().CreateInstance(p.type.FullName), p.type.Name)).ToList();
		}

		/// <summary>
		/// The first row after splitting is skipped. Rows are tab-separated, and a row with fewer
		/// than five columns is dropped.
		/// </summary>
		private List<IDFormat> LoadRecords()
		{
			List<IDFormat> list = new List<IDFormat>();
			string[] array = MessageStrings.Message20().Split(new string[2]
			{
				ResourceStrings.TvA(3588),
				ResourceStrings.TvA(3596)
			}, StringSplitOptions.RemoveEmptyEntries).Skip(1)
				.Where((string x) => !string.IsNullOrEmpty(x))
				.ToArray();
			foreach (string state in array)
			{
				string[] columns = state.Split('\t');
				if (columns.Length >= 5)
				{
					// A blank or non-numeric year column gives a null year instead of dropping the
					// row.
					int? year = int.TryParse(columns[1].Trim(), out int result) ? result : (int?)null;
					// The same two substrings are removed from the license number in
					// MatchesAnyPattern, so pattern and number lengths are compared on the same
					// basis.
					string documentIdentifier = columns[3].Replace(ResourceStrings.TvA(6996), "").Replace(ResourceStrings.TvA(3496), "")
						.Trim();
					// The name is compared ignoring case; when no checker matches, FirstOrDefault
					// gives the default value.
					NamedChecker validator = validators.FirstOrDefault((NamedChecker e) => e.GetName().Equals(columns[4].Trim(), StringComparison.InvariantCultureIgnoreCase));
					IDFormat record = new IDFormat
					{
						JC = columns[0].Trim()
					};
					record.SetYear(year);
					record.DocumentType = columns[2].Trim();
					record.SetFormat(documentIdentifier);
					record.SetValidator(validator);
					list.Add(record);
				}
			}
			return list;
		}

		internal CheckIDFormat()
		{
			Detail = "";
			// This must run before LoadRecords, which reads the validators field to attach
			// checkers.
			validators = LoadValidators();
			records = LoadRecords();
		}

		internal bool? ValidateFormat(ISupportedFields fields, TypeCheckFormatNumber checkType, string countryCode = null)
		{
			string text = IDCardHelper.Return(IDCardHelper.Encoded(fields.LicenseNumber), (string)null);
			if (string.IsNullOrWhiteSpace(text))
			{
				return null;
			}
			string text2 = IDCardHelper.Return(IDCardHelper.EncodedOrInferred<string>(fields.IssuedBy), (string)null);
			string text3 = IDCardHelper.Return(IDCardHelper.EncodedOrInferred<string>(fields.JurisdictionCode), (string)null);
			// An explicit countryCode argument takes precedence over the field, and any non-empty
			// code other than the fixed one ends the check with null.
			string text4 = countryCode ?? IDCardHelper.Return(IDCardHelper.EncodedOrInferred<string>(fields.CountryCode), (string)null) ?? ResourceStrings.TvA(3130);
			if (!string.IsNullOrEmpty(text4) && text4 != ResourceStrings.TvA(3130))
			{
				return null;
			}
			// An issuer is required even for the jurisdiction-only lookup.
			if (text2 == null)
			{
				return null;
			}
			IDFormat[] array = null;
			switch (checkType)
			{
			case TypeCheckFormatNumber.Both:
				array = IDFormat.FindByIssuerAndJurisdiction(records, text2, text3, fields.DocumentType.Value);
				break;
			case TypeCheckFormatNumber.OnlyIssueBy:
				array = IDFormat.FindByIssuer(records, text2, fields.DocumentType.Value);
				break;
			case TypeCheckFormatNumber.OnlyJuresdictionCode:
				array = IDFormat.FindByJurisdiction(records, text3, fields.DocumentType.Value);
				break;
			}
			if (array.Length == 0)
			{
				return null;
			}
			// Any yields a plain bool, so num always has a value; a checker returning null or
			// false counts as not accepting.
			bool? num = array.Select((IDFormat e) => e.GetValidator().GetChecker()?.Check(fields)).Any((bool? e) => e.HasValue && e.Value);
			List<IDFormat> iDsValidators = (from e in (from e in array
					where e.GetValidator().GetChecker() == null
					select e).ToList()
				select e).ToList();
			bool value = num.Value;
			// A checker's acceptance overrides this pattern result, which is only returned when no
			// checker accepted.
			bool? result = MatchesAnyPattern(text, iDsValidators);
			if (!value)
			{
				return result;
			}
			return true;
		}

		/// <summary>
		/// Only formats with the same length as the stripped number are compared, position by
		/// position; with no such format the result is false.
		/// </summary>
		private bool? MatchesAnyPattern(string licenseNumber, IEnumerable<IDFormat> candidates)
		{
			string expected = licenseNumber.Replace(ResourceStrings.TvA(6996), "").Replace(ResourceStrings.TvA(3496), "");
			return candidates.Where((IDFormat e) => e.GetFormat().Length == expected.Length).Select(delegate(IDFormat e)
			{
				IEnumerable<char> first = e.GetFormat();
				char[] array = expected.ToCharArray();
				return first.Zip(array, Tuple.Create);
			}).Any(IsPatternMatch);
		}

		/// <summary>
		/// An asterisk on either side matches anything, two letters or two digits match, and a
		/// space or hyphen must meet the same character. For example, pattern "A12-*" fits "B34-9"
		/// but not "B34 9".
		/// </summary>
		private bool IsPatternMatch(IEnumerable<Tuple<char, char>> pairs)
		{
			foreach (Tuple<char, char> pair in pairs)
			{
				char c = pair.Item1;
				char c2 = pair.Item2;
				if (c == '*' || c2 == '*')
				{
					continue;
				}
				if (!char.IsLetter(c) || !char.IsLetter(c2))
				{
					if (char.IsDigit(c) && char.IsDigit(c2))
					{
						continue;
					}
					char c3 = c;
					switch (c3)
					{
					case ' ':
						if (c == c2)
						{
							continue;
						}
						break;
					case '-':
						if (c == c2)
						{
							continue;
						}
						break;
					}
					return false;
				}
			}
			return true;
		}
	}
}
