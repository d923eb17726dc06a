/*
 * Supplies licenses to the .NET LicenseManager by running the J3o check, with a static isChecking
 * flag against re-entry and the shared Rxr lock serialising the background and one-time checks.
 * Static helpers build file paths beside the licensed assembly or in the temp folder, turn strings
 * into hex text and compare byte ranges. Each instance also carries its own xorshift generator:
 * t34 seeds the four state words, and every Next, NextDouble, NextBytes, NextUInt, NextInt and
 * NextBool call advances that same state. A timer handler ends the process when two ticks arrive
 * less than a second apart.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
namespace TALNOZO
{
	[DesignTimeVisible(false)]
	internal partial class jBN : System.ComponentModel.LicenseProvider
	{

		private static int GetMagicValue()
		{
			return jBN.MagicValue;
		}

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			// The flag on ne8.Reb is set before the re-entry test, so it is raised even when a
			// nested call returns early.
			ne8.Reb.tp3 = true;
			// A nested request, made while a check is already running, gets a placeholder license
			// with empty text instead of starting a second check.
			if (jBN.isChecking)
			{
				return new jBN.iei(this, "");
			}
			jBN.isChecking = true;
			bool flag = true;
			// Design-time requests, such as those from a form designer, keep flag false, so they
			// always take the synchronous path.
			if (context != null && context.UsageMode == LicenseUsageMode.Designtime)
			{
				flag = false;
			}
			if (!(jBN.GetMagicValue() == jBN.MagicValue) & flag)
			{
				BackgroundWorker backgroundWorker = new BackgroundWorker();
				backgroundWorker.DoWork += this.OnCheckDoWork;
				backgroundWorker.RunWorkerCompleted += this.OnCheckCompleted;
				backgroundWorker.RunWorkerAsync(new object[]
				{
					context,
					type,
					instance,
					allowExceptions
				});
				License license = new jBN.iei(this, "");
				return license;
			}
			// All optional J3o arguments are passed as false, empty or null here, the same as in
			// the worker path.
			License license2 = this.J3o(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
			// The flag is cleared only after J3o returns; an exception from J3o leaves isChecking
			// true, so later calls get the placeholder.
			jBN.isChecking = false;
			ne8.Reb.fOv();
			return license2;
		}

		private void OnCheckDoWork(object sender, DoWorkEventArgs e)
		{
			// The argument array is unpacked in the order GetLicense built it: context, type,
			// instance, allowExceptions.
			object[] array = (object[])e.Argument;
			LicenseContext licenseContext = array[0] as LicenseContext;
			Type type = array[1] as Type;
			object instance = array[2];
			bool allowExceptions = (bool)array[3];
			object syncRoot = jBN.Rxr;
			// Rxr is the same lock EnsureLicenseChecked takes, so a worker check and a one-time
			// check never run J3o at the same time.
			lock (syncRoot)
			{
				e.Result = this.J3o(licenseContext, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
			}
		}

		private void OnCheckCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			object syncRoot = jBN.Rxr;
			lock (syncRoot)
			{
				ne8.Reb.fOv();
			}
		}

		internal static void EnsureLicenseChecked()
		{
			// checkStarted is set before the lock is taken, so later calls return at once even
			// while the first check is still running.
			if (!jBN.checkStarted)
			{
				jBN.checkStarted = true;
				object syncRoot = jBN.Rxr;
				lock (syncRoot)
				{
					// A fresh instance is used with a null context, so GetAssemblyDirectory falls
					// back to the assembly's own location.
					new jBN().J3o(null, typeof(jBN), true, true, false, false, false, "", "", null, false, false, false);
					ne8.Reb.fOv();
				}
			}
		}

		internal static string j3Q(string fileName)
		{
			LicenseContext currentContext = LicenseManager.CurrentContext;
			string directory = jBN.GetAssemblyDirectory(currentContext);
			// The second format argument joins the assembly's simple name, a fixed separator and
			// fileName; K3J builds the same name with a different format string, and q3s places it
			// under the temp folder instead.
			return string.Format(oBd.YBA.lby(46230), directory, typeof(ILLicenseModule).Assembly.GetName().Name + oBd.YBA.lby(46256) + fileName);
		}

		internal static string K3J(string fileName)
		{
			LicenseContext currentContext = LicenseManager.CurrentContext;
			string directory = jBN.GetAssemblyDirectory(currentContext);
			return string.Format(oBd.YBA.lby(46262), directory, typeof(ILLicenseModule).Assembly.GetName().Name + oBd.YBA.lby(46256) + fileName);
		}

		internal static string q3s(string fileName)
		{
			return string.Format(oBd.YBA.lby(46230), Path.GetTempPath(), typeof(ILLicenseModule).Assembly.GetName().Name + oBd.YBA.lby(46256) + fileName);
		}

		internal static string o3Z(string s)
		{
			if (s == null || s.Length == 0)
			{
				return string.Empty;
			}
			// Encoding.Default depends on the platform and code page, so the same text can give
			// different bytes on differently configured machines; BitConverter.ToString then
			// writes the transformed bytes as uppercase hex pairs joined by hyphens before the
			// Replace.
			return System.BitConverter.ToString(oBd.YBA.Mbh(System.Text.Encoding.Default.GetBytes(s))).Replace(oBd.YBA.lby(6996), "");
		}

		internal static string GetAssemblyDirectory(LicenseContext context)
		{
			string s = null;
			// A design-time context can resolve the assembly's real path through
			// ITypeResolutionService; when that path is unavailable the code falls back to the
			// loaded assembly.
			if (context != null)
			{
				System.ComponentModel.Design.ITypeResolutionService typeResolutionService = (System.ComponentModel.Design.ITypeResolutionService)context.GetService(typeof(System.ComponentModel.Design.ITypeResolutionService));
				if (typeResolutionService != null)
				{
					s = Path.GetDirectoryName(typeResolutionService.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
				}
			}
			if (s != null)
			{
				return s;
			}
			s = typeof(ILLicenseModule).Assembly.CodeBase;
			// When CodeBase does not start with the expected prefix, the module's file path is
			// used instead, so a string is always available for Path.GetDirectoryName.
			if (s.StartsWith(oBd.YBA.lby(1812)))
			{
				s = s.Replace(oBd.YBA.lby(1812), "");
			}
			else
			{
				s = typeof(ILLicenseModule).Module.FullyQualifiedName;
			}
			return Path.GetDirectoryName(s);
		}

		internal void t34(int seed)
		{
			// Only X comes from the seed; Y, Z and W start from fixed constants, so equal seeds
			// always replay the same sequence.
			this.stateX = (uint)seed;
			this.stateY = jBN.SeedY;
			this.stateZ = jBN.SeedZ;
			this.stateW = jBN.SeedW;
		}

		internal int Next()
		{
			// One xorshift step: X is mixed with shifts of 11 and 8, the words move down one
			// place, and the new W combines old W shifted by 19 with that mix.
			uint num = this.stateX ^ this.stateX << 11;
			this.stateX = this.stateY;
			this.stateY = this.stateZ;
			this.stateZ = this.stateW;
			this.stateW = (this.stateW ^ this.stateW >> 19 ^ (num ^ num >> 8));
			// Masking keeps 31 bits; the value int.MaxValue is rejected and redrawn, so results
			// lie in 0 to int.MaxValue - 1.
			uint num2 = this.stateW & 2147483647u;
			if (num2 == 2147483647u)
			{
				return this.Next();
			}
			return (int)num2;
		}

		internal int Next(int maxValue)
		{
			if (maxValue < 0)
			{
				throw new Exception(oBd.YBA.lby(46290) + maxValue.ToString() + oBd.YBA.lby(46316));
			}
			uint num = this.stateX ^ this.stateX << 11;
			this.stateX = this.stateY;
			this.stateY = this.stateZ;
			this.stateZ = this.stateW;
			// The 31-bit value times IntToDoubleScale (1/2^31) lies in [0, 1), so the result lies
			// in [0, maxValue); e.g. a masked W of 1073741824 with maxValue 10 gives 0.5 × 10 = 5.
			return (int)(jBN.IntToDoubleScale * (int.MaxValue & (int)(this.stateW = (this.stateW ^ this.stateW >> 19 ^ (num ^ num >> 8)))) * maxValue);
		}

		internal int J31(int minValue, int maxValue)
		{
			int num = this.NextRange(minValue, maxValue);
			// Out-of-range results are replaced by maxValue rather than redrawn.
			if (num < minValue || num > maxValue)
			{
				return maxValue;
			}
			return num;
		}

		private int NextRange(int minValue, int maxValue)
		{
			if (minValue > maxValue)
			{
				throw new Exception(oBd.YBA.lby(46368));
			}
			uint num = this.stateX ^ this.stateX << 11;
			this.stateX = this.stateY;
			this.stateY = this.stateZ;
			this.stateZ = this.stateW;
			int num2 = maxValue - minValue;
			// A negative difference means maxValue - minValue overflowed int; e.g. minValue
			// -2000000000 and maxValue 2000000000 differ by 4000000000, so the span is taken as a
			// long and scaled by the full 32-bit word times 1/2^32.
			if (num2 < 0)
			{
				return minValue + (int)(jBN.UIntToDoubleScale * (this.stateW = (this.stateW ^ this.stateW >> 19 ^ (num ^ num >> 8))) * ((long)maxValue - (long)minValue));
			}
			return minValue + (int)(jBN.IntToDoubleScale * (int.MaxValue & (int)(this.stateW = (this.stateW ^ this.stateW >> 19 ^ (num ^ num >> 8)))) * num2);
		}

		internal double NextDouble()
		{
			uint num = this.stateX ^ this.stateX << 11;
			this.stateX = this.stateY;
			this.stateY = this.stateZ;
			this.stateZ = this.stateW;
			return jBN.IntToDoubleScale * (int.MaxValue & (int)(this.stateW = (this.stateW ^ this.stateW >> 19 ^ (num ^ num >> 8))));
		}

		internal void NextBytes(byte[] e)
		{
			// State is copied to locals and written back only at the end, so one call consumes
			// whole words and the next call continues the sequence.
			uint num = this.stateX;
			uint num2 = this.stateY;
			uint num3 = this.stateZ;
			uint num4 = this.stateW;
			int num5 = 0;
			// The loop runs while at least four bytes remain; e.g. length 6 fills bytes 0–3 in the
			// loop, then one extra step fills 4 and 5. An empty array leaves the state unchanged.
			int num6 = e.Length - 3;
			while (num5 < num6)
			{
				uint num7 = num ^ num << 11;
				num = num2;
				num2 = num3;
				num3 = num4;
				num4 ^= num4 >> 19 ^ (num7 ^ num7 >> 8);
				// Each word is stored low byte first.
				e[num5++] = (byte)num4;
				e[num5++] = (byte)(num4 >> 8);
				e[num5++] = (byte)(num4 >> 16);
				e[num5++] = (byte)(num4 >> 24);
			}
			if (num5 < e.Length)
			{
				uint num8 = num ^ num << 11;
				num = num2;
				num2 = num3;
				num3 = num4;
				num4 = (num4 ^ num4 >> 19 ^ (num8 ^ num8 >> 8));
				e[num5++] = (byte)num4;
				if (num5 < e.Length)
				{
					e[num5++] = (byte)(num4 >> 8);
					if (num5 < e.Length)
					{
						e[num5++] = (byte)(num4 >> 16);
						if (num5 < e.Length)
						{
							e[num5] = (byte)(num4 >> 24);
						}
					}
				}
			}
			this.stateX = num;
			this.stateY = num2;
			this.stateZ = num3;
			this.stateW = num4;
		}

		internal uint NextUInt()
		{
			uint num = this.stateX ^ this.stateX << 11;
			this.stateX = this.stateY;
			this.stateY = this.stateZ;
			this.stateZ = this.stateW;
			return this.stateW = (this.stateW ^ this.stateW >> 19 ^ (num ^ num >> 8));
		}

		internal int NextInt()
		{
			uint num = this.stateX ^ this.stateX << 11;
			this.stateX = this.stateY;
			this.stateY = this.stateZ;
			this.stateZ = this.stateW;
			return int.MaxValue & (int)(this.stateW = (this.stateW ^ this.stateW >> 19 ^ (num ^ num >> 8)));
		}

		internal bool NextBool()
		{
			// bx8 is a one-bit mask: at 1 a new word is drawn and the mask jumps to the top bit,
			// then each later call shifts it down one place, so each word serves 32 calls. A zero
			// bit gives true.
			if (this.bx8 == 1u)
			{
				uint num = this.stateX ^ this.stateX << 11;
				this.stateX = this.stateY;
				this.stateY = this.stateZ;
				this.stateZ = this.stateW;
				this.bitBuffer = (this.stateW = (this.stateW ^ this.stateW >> 19 ^ (num ^ num >> 8)));
				this.bx8 = jBN.Jwj;
				return (this.bitBuffer & this.bx8) == 0u;
			}
			return (this.bitBuffer & (this.bx8 >>= 1)) == 0u;
		}

		private void Noop()
		{
		}

		private static void P3I(object sender, ElapsedEventArgs e)
		{
			// File times count 100 ns units, so 10000000 is one second; e.g. ticks 0.4 s apart
			// differ by 4000000 and end the process with exit code 1. The test uses the absolute
			// value, so a clock moved backwards counts too.
			if (Math.Abs((DateTime.Now.ToFileTimeUtc() - jBN.qxu.ToFileTimeUtc()) / 1L) < 10000000L)
			{
				jBN.G3e(jBN.i3f(), 1);
			}
			// The tick time is stored on every call, so each check compares only with the tick
			// just before it.
			jBN.qxu = DateTime.Now;
		}

		private static bool w3h(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
		{
			// Either range running past its array gives false instead of an exception; a count of
			// zero with valid offsets gives true.
			if (firstOffset + count > first.Length || secondOffset + count > second.Length)
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				if (first[firstOffset + i] != second[secondOffset + i])
				{
					return false;
				}
			}
			return true;
		}

		internal static jBN.CBc uwZ;
		internal static int IwJ = -1;
		private const uint fwD = 1073741824u;
		/// <summary>
		/// Top bit of a 32-bit word; NextBool restarts its mask here after drawing a new word.
		/// </summary>
		private const uint Jwj = 2147483648u;
		private const uint ModeA1 = 1u;
		private const uint ModeA2 = 2u;
		private const uint ModeB1 = 1u;
		private const uint ModeB2 = 2u;
		private const uint ModeB3 = 3u;
		private const uint ModeB4 = 4u;
		private static string Pwy = "";
		private static bool EwT = false;
		private static string DwY = "";
		private static bool Iwd = false;
		private static string Swc = "";
		private static bool Rwl = false;
		private static string PwW = "";
		private static bool swP = false;
		private static Hashtable xwn = new Hashtable();
		private static string Bwb = "";
		private static bool lw3 = false;
		private static string yww = "";
		private static bool Ewo = false;
		private static string AwC = "";
		private static bool rwt = false;
		private static Hashtable nwx = new Hashtable();
		private static string MwG = "";
		private static bool wwF = false;
		private static string lwr = "";
		private static bool mw6 = false;
		private static string lwM = null;
		private static bool Qw4 = false;
		private static string extraText = "";
		internal static string sharedText1 = "";
		internal static string sharedText2 = "";
		private const int MagicValue = 1718264361;
		private static bool checkStarted = false;
		internal static byte[] dataBuffer = new byte[0];
		/// <summary>
		/// 1/2^31, which maps a 31-bit value into [0, 1).
		/// </summary>
		private const double IntToDoubleScale = 4.656612873077393E-10;
		/// <summary>
		/// 1/2^32, which maps a full 32-bit word into [0, 1).
		/// </summary>
		private const double UIntToDoubleScale = 2.3283064365386963E-10;
		private const uint SeedY = 842502087u;
		private const uint SeedZ = 3579807591u;
		private const uint SeedW = 273326509u;
		/// <summary>
		/// Per-instance generator state, unlike the mostly static fields around it; t34 must run
		/// before the Next methods to give a known sequence.
		/// </summary>
		private uint stateX;
		private uint stateY;
		private uint stateZ;
		private uint stateW;
		private uint bitBuffer;
		internal static byte[] PxX = new byte[32];
		internal static byte[] exN = new byte[16];
		internal static string infoText1 = "";
		internal static string infoText2 = "";
		/// <summary>
		/// Lock shared by the worker check, its completion handler and EnsureLicenseChecked.
		/// </summary>
		internal static object Rxr = new object();
		internal static object dx6 = new object();
		internal static System.Collections.SortedList ax3 = new System.Collections.SortedList();
		internal static SortedList Qxb = new SortedList();
		private static bool isChecking = false;
		private static System.Timers.Timer NxE;
		/// <summary>
		/// Time of the last timer tick, compared and updated by P3I.
		/// </summary>
		private static System.DateTime qxu;
		private static byte[] workBuffer = new byte[0];
		private static bool stateFlag1 = false;
		private static string TxK = string.Empty;
		private static string LxB = string.Empty;
		private static string cxv = string.Empty;
		private static string exz = string.Empty;
		private static bool stateFlag2 = false;
		private static bool MwQ = false;
		private static object stateLock = new object();
		private static bool stateFlag4 = false;
		internal static bool Yws = false;

		[DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
		public static extern int b3P(IntPtr hWnd, string text, string caption, int type);

		[DllImport("user32.dll", EntryPoint = "EnableWindow")]
		internal static extern bool f3S(IntPtr hWnd, bool enable);

		/// <summary>
		/// Writes the module path into fileName, whose capacity must be at least size characters.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
		public static extern uint v3H([In] IntPtr module, [Out] StringBuilder fileName, [In][MarshalAs(UnmanagedType.U4)] int size);

		[DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool G3e(IntPtr process, int exitCode);

		[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern IntPtr i3f();

		[DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
		private static extern uint wx9(uint file, IntPtr fileSizeHigh);

		[DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
		private static extern uint Vxk(uint file, byte[] buffer, uint bytesToRead, ref uint bytesRead, IntPtr overlapped);

		[DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
		private static extern uint dxQ(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

		[DllImport("kernel32.dll", EntryPoint = "CreateFile")]
		private static extern IntPtr CreateFileHandle(string fileName, uint desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);

		[DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
		private static extern bool hxJ(uint file, byte[] buffer, uint bytesToWrite, ref uint bytesWritten, IntPtr overlapped);

		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
		private static extern bool IxZ(uint handle);

		[DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
		internal static extern int GetAdaptersInfo(IntPtr adapterInfo, ref long size);
	}
}
