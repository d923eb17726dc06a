using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TALNOZO
{
	internal partial class jBN : LicenseProvider
	{
		/// <summary>Prefix of the key and state names in use, and the alternative one.</summary>
		internal static string UxA = "";

		internal static string gxa = "";

		/// <summary>Pass of the licence search: 0 without prefix, 1 with the alternative one.</summary>
		internal static uint Qxe;

		/// <summary>Bytes of the licence that was accepted.</summary>
		internal static byte[] QxW = new byte[0];

		/// <summary>Licence-key code and state file name of this machine.</summary>
		internal static string Pw1 = "";

		internal static string uw2 = "";

		/// <summary>Path of the running program.</summary>
		internal static string xw5;

		/// <summary>Mask of the next bit NextBool hands out; 1 draws a new word.</summary>
		private uint bx8 = 1u;

		internal partial class zBS
		{
			private EventHandler<oB9> aWT;

			private EventHandler<oB9> QWC;

			private EventHandler<YBa> tWt;

			/// <summary>The listeners, one per address.</summary>
			private List<lB3> qWy = new List<lB3>();

			/// <summary>The last error of ListenOnFamily.</summary>
			private string oWl;
		}
	}
}
