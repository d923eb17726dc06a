using System.ComponentModel;

namespace TALNOZO
{
	internal partial class jBN : LicenseProvider
	{
		/// <summary>
		/// Folder and file-name tokens, the default hardware id, the assembly-attribute keys a
		/// licence can require, and the placeholders of the limit messages; each is empty.
		/// </summary>
		internal static class EBv
		{
			/// <summary>
			/// These are static readonly rather than const because string.Empty is not a
			/// compile-time constant. None reads another while starting up, so their order does not
			/// matter.
			/// </summary>
			internal static readonly string xWX = string.Empty;
			internal static readonly string hWp = string.Empty;
			internal static readonly string LW8 = string.Empty;
			internal static readonly string iWN = string.Empty;
			internal static readonly string VPT = string.Empty;
			internal static readonly string EPC = string.Empty;
			internal static readonly string bWv = string.Empty;
			internal static readonly string lWa = string.Empty;
			internal static readonly string WWE = string.Empty;
			internal static readonly string YWu = string.Empty;
			internal static readonly string jWi = string.Empty;
			internal static readonly string UWV = string.Empty;
			internal static readonly string WWK = string.Empty;
			internal static readonly string VWB = string.Empty;
			internal static readonly string EWA = string.Empty;
			internal static readonly string rP4 = string.Empty;
			internal static readonly string IPQ = string.Empty;
			internal static readonly string xPs = string.Empty;
			internal static readonly string KWz = string.Empty;
			internal static readonly string bPk = string.Empty;
			internal static readonly string yP7 = string.Empty;
			internal static readonly string cPJ = string.Empty;
			internal static readonly string XPZ = string.Empty;
			internal static readonly string yP5 = string.Empty;
			internal static readonly string FPM = string.Empty;
			internal static readonly string jP2 = string.Empty;
			internal static readonly string FP9 = string.Empty;
		}
	}
}
