/*
 * Carries one analyzer's outcome for a license field. As a struct it is copied on assignment, so
 * setting a property on a copy leaves the original unchanged. The analyzers shown set Validated to
 * true exactly when IsValid has a value and fill Issues and ErrorsCode only on a false verdict,
 * leaving them null and empty otherwise.
 */
using System.Runtime.CompilerServices;

namespace AG.IDFormatValidity
{
	public struct LicenseAnalyzerResult
	{
		private bool validated;

		/// <summary>
		/// Null means no verdict was reached, for example because no format record applied.
		/// </summary>
		private bool? isValid;

		private string[] issues;

		private string errorsCode;

		private string field;

		/// <summary>
		/// None of the analyzers shown set this, so it stays null unless a caller assigns it.
		/// </summary>
		private string detail;

		private ValidationType typeVerification;

		/// <summary>
		/// Set by the analyzers from their own flag; only the jurisdiction analyzer sets it true.
		/// </summary>
		private bool isWarning;

		/// <summary>
		/// Each analyzer shown sets 85.
		/// </summary>
		private int weight;

		public bool Validated
		{
			[CompilerGenerated]
			get
			{
				return validated;
			}
			[CompilerGenerated]
			set
			{
				validated = value;
			}
		}

		public bool? IsValid
		{
			[CompilerGenerated]
			get
			{
				return isValid;
			}
			[CompilerGenerated]
			set
			{
				isValid = value;
			}
		}

		public string[] Issues
		{
			[CompilerGenerated]
			get
			{
				return issues;
			}
			[CompilerGenerated]
			set
			{
				issues = value;
			}
		}

		public string ErrorsCode
		{
			[CompilerGenerated]
			get
			{
				return errorsCode;
			}
			[CompilerGenerated]
			set
			{
				errorsCode = value;
			}
		}

		public string Field
		{
			[CompilerGenerated]
			get
			{
				return field;
			}
			[CompilerGenerated]
			set
			{
				field = value;
			}
		}

		public string Detail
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

		public ValidationType TypeVerification
		{
			[CompilerGenerated]
			get
			{
				return typeVerification;
			}
			[CompilerGenerated]
			set
			{
				typeVerification = value;
			}
		}

		public bool IsWarning
		{
			[CompilerGenerated]
			get
			{
				return isWarning;
			}
			[CompilerGenerated]
			set
			{
				isWarning = value;
			}
		}

		public int Weight
		{
			[CompilerGenerated]
			get
			{
				return weight;
			}
			[CompilerGenerated]
			set
			{
				weight = value;
			}
		}
	}
}
