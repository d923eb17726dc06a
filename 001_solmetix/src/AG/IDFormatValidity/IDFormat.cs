using System.Collections.Generic;
using System.Linq;

namespace AG.IDFormatValidity
{
	/// <summary>
	/// One row of the number-format table: issuer code, year, document type, number pattern and
	/// the row's own checker, if it names one.
	/// </summary>
	internal class IDFormat
	{
		private int? year;
		private string pattern;
		private NamedChecker validator;

		public string JC { get; set; }

		public string DocumentType { get; set; }

		public void SetYear(int? value) { year = value; }

		public void SetFormat(string value) { pattern = value; }

		public void SetValidator(NamedChecker value) { validator = value; }

		public NamedChecker GetValidator() { return validator; }

		public string GetFormat() { return pattern; }

		/// <summary>
		/// Rows of the document type whose code is both the issuer and the jurisdiction code.
		/// </summary>
		public static IDFormat[] FindByIssuerAndJurisdiction(List<IDFormat> records, string issuedBy, string jurisdictionCode, string documentType)
		{
			return records.Where(r => r.JC == issuedBy && r.JC == jurisdictionCode && r.DocumentType == documentType).ToArray();
		}

		public static IDFormat[] FindByIssuer(List<IDFormat> records, string issuedBy, string documentType)
		{
			return records.Where(r => r.JC == issuedBy && r.DocumentType == documentType).ToArray();
		}

		public static IDFormat[] FindByJurisdiction(List<IDFormat> records, string jurisdictionCode, string documentType)
		{
			return records.Where(r => r.JC == jurisdictionCode && r.DocumentType == documentType).ToArray();
		}
	}
}
