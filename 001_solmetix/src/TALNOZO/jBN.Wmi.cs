using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace TALNOZO
{
	internal partial class jBN : LicenseProvider
	{
		/// <summary>
		/// A WMI result set: the records of one query, each read through KBK.
		/// </summary>
		internal interface iBf : IEnumerable<KBK>
		{
		}

		/// <summary>
		/// IEnumWbemClassObject. Member order fixes the native vtable slots.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("027947e1-d731-11ce-a357-000000000001")]
		internal interface RBh
		{
			[PreserveSig]
			int Reset();

			[PreserveSig]
			int f5R([In] int timeout, [In] uint count, out QBG item, out uint fetched);
		}

		/// <summary>
		/// IWbemCallResult; only passed through.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("44aca675-e8fc-11d0-a07c-00c04fb68820")]
		internal interface vBj
		{
		}

		/// <summary>
		/// IWbemObjectSink; only passed through.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("7c857801-7381-11cf-884d-00aa004b2e24")]
		internal interface hBE
		{
		}

		/// <summary>
		/// IWbemLocator.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("dc12a687-737f-11cf-884d-00aa004b2e24")]
		internal interface eBg
		{
			[PreserveSig]
			int ConnectServer([In][MarshalAs(UnmanagedType.BStr)] string network, [In][MarshalAs(UnmanagedType.BStr)] string user, [In][MarshalAs(UnmanagedType.BStr)] string password, [In][MarshalAs(UnmanagedType.BStr)] string locale, [In] int flags, [In][MarshalAs(UnmanagedType.BStr)] string authority, [In] IBX context, out LBl services);
		}

		/// <summary>
		/// The WbemLocator class.
		/// </summary>
		[ComImport]
		[Guid("4590f811-1d3a-11d0-891f-00aa004b2e24")]
		internal class kBs
		{
		}
	}
}
