using System.Collections.Generic;
using System.Linq;
using st0;

namespace AG.IDFormatValidity
{
	/// <summary>
	/// One row of the number-format table: issuer code, year, document type, number pattern and
	/// the row's own checker, if it names one.
	/// </summary>
	internal class IH
	{
		private int? year;
		private string pattern;
		private otO validator;

		public string JC { get; set; }

		public string DocumentType { get; set; }

		public void rCq(int? value) { year = value; }

		public void KCe(string value) { pattern = value; }

		public void lCX(otO value) { validator = value; }

		public otO UCg() { return validator; }

		public string pCd() { return pattern; }

		/// <summary>
		/// Rows of the document type whose code is both the issuer and the jurisdiction code.
		/// </summary>
		public static IH[] zCm(List<IH> records, string issuedBy, string jurisdictionCode, string documentType)
		{
			return records.Where(r => r.JC == issuedBy && r.JC == jurisdictionCode && r.DocumentType == documentType).ToArray();
		}

		public static IH[] eCY(List<IH> records, string issuedBy, string documentType)
		{
			return records.Where(r => r.JC == issuedBy && r.DocumentType == documentType).ToArray();
		}

		public static IH[] uC1(List<IH> records, string jurisdictionCode, string documentType)
		{
			return records.Where(r => r.JC == jurisdictionCode && r.DocumentType == documentType).ToArray();
		}
	}
}
