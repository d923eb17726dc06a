using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace TALNOZO
{
	internal partial class jBN : LicenseProvider
	{
		/// <summary>
		/// Segment D of the Windows code of M3p: the drive id that Rxh reads, cached in PwW.
		/// </summary>
		private static string xxy()
		{
			if (!swP)
			{
				swP = true;
				PwW = Rxh();
			}
			return PwW;
		}

		/// <summary>
		/// Segment D of G3a: the drive id that Rxh reads, cached in yww.
		/// </summary>
		private static string Dxl()
		{
			if (!Ewo)
			{
				Ewo = true;
				yww = Rxh();
			}
			return yww;
		}

		/// <summary>
		/// Address of the first network adapter that GetAdaptersInfo lists, as upper-case hex
		/// without separators; empty when there is none. In IP_ADAPTER_INFO the address length
		/// follows the next pointer, the combo index and the 260 + 132 name characters.
		/// </summary>
		private static string axC()
		{
			long size = 0;
			GetAdaptersInfo(IntPtr.Zero, ref size);
			if (size <= 0)
			{
				return "";
			}
			IntPtr buffer = Marshal.AllocHGlobal((int)size);
			try
			{
				if (GetAdaptersInfo(buffer, ref size) != 0)
				{
					return "";
				}
				int lengthOffset = IntPtr.Size + 4 + 260 + 132;
				int length = Marshal.ReadInt32(buffer, lengthOffset);
				StringBuilder text = new StringBuilder();
				for (int i = 0; i < length && i < 8; i++)
				{
					text.Append(Marshal.ReadByte(buffer, lengthOffset + 4 + i).ToString("X2"));
				}
				return text.ToString();
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}
	}
}
