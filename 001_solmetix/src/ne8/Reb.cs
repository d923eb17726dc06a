using LicenseModels;

namespace ne8
{
	/// <summary>
	/// The process-wide licence state: the status object every check writes and every protected
	/// type reads, and the flags of the check in progress.
	/// </summary>
	internal static class Reb
	{
		private static readonly LicenseStatus status = new LicenseStatus();

		/// <summary>Set when a check starts; cleared by fOv when it ends.</summary>
		internal static bool tp3;

		/// <summary>Set once the guard timer has been started.</summary>
		internal static bool Lpb;

		/// <summary>Licence bytes accepted at design time, and the licence file in use.</summary>
		internal static byte[] LicenseData;

		internal static string LicenseFile;

		/// <summary>Id of the network session whose server was lost, and whether one was.</summary>
		internal static string ExpiredSession;

		internal static bool NetworkExpired;

		internal static LicenseStatus mpZ()
		{
			return status;
		}

		internal static void fOv()
		{
			tp3 = false;
		}

		internal static void spk(byte[] data, string file)
		{
			LicenseData = data;
			LicenseFile = file;
		}

		internal static void zT7(string file)
		{
			LicenseFile = file;
		}

		internal static void hOK()
		{
			NetworkExpired = true;
		}

		internal static void JOV(string id)
		{
			ExpiredSession = id;
		}
	}
}
