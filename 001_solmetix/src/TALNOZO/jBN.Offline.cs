using System;
using System.ComponentModel;

namespace TALNOZO
{
	/// <summary>
	/// Members the offline-id, floating and licence-server code (teltavanMgr.cs) uses.
	/// </summary>
	internal partial class jBN : LicenseProvider
	{
		/// <summary>
		/// The build code at which p3G discards the stored hardware ids and computes them again;
		/// p3G compares it with L3q. It is empty and matches no code L3q gives, so stored ids are
		/// reused.
		/// </summary>
		private static readonly string Fxw = string.Empty;

		/// <summary>
		/// The host lock for this machine, which replaces its computed id in the floating and
		/// server requests (o3y, F3C) and is the last id M3n tries. It is the default hardware id
		/// EBv.bWv, which all three callers skip.
		/// </summary>
		internal static string _HostLock()
		{
			return EBv.bWv;
		}

		/// <summary>
		/// Tells the engine that the application is closing. OnClose is raised once, when the
		/// process exits; p3G subscribes AppClosing to it, which sets MwQ for ShutdownTimer.
		/// </summary>
		internal static class LgcMgr
		{
			internal delegate void CloseHandler();

			internal static event CloseHandler OnClose;

			static LgcMgr()
			{
				AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
			}

			private static void OnProcessExit(object sender, EventArgs e)
			{
				// Copied first, because a handler may unsubscribe itself while it runs.
				CloseHandler handler = OnClose;
				if (handler != null)
				{
					handler();
				}
			}
		}

		/// <summary>
		/// Splits a licence-server address into the host and port the server client connects to.
		/// An absolute URI gives its host and port (the scheme's default port when none is
		/// written); anything else is read as "host:port", split at the last colon.
		/// </summary>
		internal static class ServerInfo
		{
			internal static string GetHost(string address)
			{
				Uri uri;
				if (Uri.TryCreate(address, UriKind.Absolute, out uri) && uri.Host.Length > 0)
				{
					return uri.Host;
				}
				int colon = address.LastIndexOf(':');
				if (colon < 0)
				{
					return address;
				}
				return address.Substring(0, colon);
			}

			/// <summary>
			/// An address without a port makes int.Parse throw, which F3C's own catch reports as
			/// an error.
			/// </summary>
			internal static int GetPort(string address)
			{
				Uri uri;
				if (Uri.TryCreate(address, UriKind.Absolute, out uri) && uri.Host.Length > 0)
				{
					return uri.Port;
				}
				return int.Parse(address.Substring(address.LastIndexOf(':') + 1));
			}
		}

		/// <summary>
		/// Name of the folder, after its drive letter, that r3r and g3x look for in My Documents
		/// and in each fixed NTFS drive root. It is empty, so the search matches folders named by
		/// the letter alone.
		/// </summary>
		internal static class teltavanVCm
		{
			internal static readonly string Driv = string.Empty;
		}
	}
}
