/*
 * Implements a LicenseProvider whose state is held in static fields: locks, caches, key buffers,
 * status values and paired text/flag slots, all reset by the static constructor. GetLicense
 * resolves a license through ResolveLicense. It can also hand that work to a BackgroundWorker,
 * whose OnDoWork and OnRunWorkerCompleted handlers take SyncRoot before resolving or calling
 * LicenseCoordinator.Default.Finish. EnsureInitialized performs a single resolution for the
 * provider's own type under the same lock. Helpers build formatted messages from resource strings
 * and the license directory, hash text to hex, and run a per-instance xorshift random generator.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Hashing;

namespace Licensing
{
    [DesignTimeVisible(false)]
    internal partial class ProtectedLicenseProvider : LicenseProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ProtectedLicenseProvider()
        {
            // SyncRoot serialises every resolution and Finish call in this file, whether it runs
            // from a worker, from GetLicense or from EnsureInitialized.
            ProtectedLicenseProvider.SyncRoot = new object();
            ProtectedLicenseProvider.CacheLock = new object();
            ProtectedLicenseProvider.cachedLicenses = new SortedList();
            ProtectedLicenseProvider.cachedTypes = new SortedList();
            ProtectedLicenseProvider.isBusy = false;
            ProtectedLicenseProvider.isInitialized = false;
            ProtectedLicenseProvider.emptyBlob = new byte[0];
            // Both key buffers start zero-filled, at lengths 32 and 16.
            ProtectedLicenseProvider.EncodedKeyA = new byte[32];
            ProtectedLicenseProvider.EncodedKeyB = new byte[16];
            ProtectedLicenseProvider.ServerAddress = "";
            ProtectedLicenseProvider.ServerPath = "";
            ProtectedLicenseProvider.licenseData = new byte[0];
            ProtectedLicenseProvider.isLoaded = false;
            ProtectedLicenseProvider.machineId = string.Empty;
            ProtectedLicenseProvider.productName = string.Empty;
            ProtectedLicenseProvider.productVersion = string.Empty;
            ProtectedLicenseProvider.licenseFilePath = string.Empty;
            ProtectedLicenseProvider.isExpired = false;
            ProtectedLicenseProvider.isChecked = false;
            ProtectedLicenseProvider.stateLock = new object();
            ProtectedLicenseProvider.isValidated = false;
            ProtectedLicenseProvider.IsTrialMode = false;
            // LicenseStatus starts at -1, while CurrentState and statusMessage start as null.
            ProtectedLicenseProvider.LicenseStatus = -1;
            ProtectedLicenseProvider.CurrentState = null;
            ProtectedLicenseProvider.statusMessage = null;
            ProtectedLicenseProvider.LicenseKey = "";
            ProtectedLicenseProvider.UserName = "";
            // Each text slot starts empty with its companion flag false, so a set-but-empty value
            // can be told apart from one never assigned.
            ProtectedLicenseProvider.firstText = "";
            ProtectedLicenseProvider.firstTextSet = false;
            ProtectedLicenseProvider.secondText = "";
            ProtectedLicenseProvider.secondTextSet = false;
            ProtectedLicenseProvider.thirdText = "";
            ProtectedLicenseProvider.thirdTextSet = false;
            ProtectedLicenseProvider.fourthText = "";
            ProtectedLicenseProvider.fourthTextSet = false;
            ProtectedLicenseProvider.firstTable = new Hashtable();
            ProtectedLicenseProvider.fifthText = "";
            ProtectedLicenseProvider.fifthTextSet = false;
            ProtectedLicenseProvider.sixthText = "";
            ProtectedLicenseProvider.sixthTextSet = false;
            ProtectedLicenseProvider.seventhText = "";
            ProtectedLicenseProvider.seventhTextSet = false;
            ProtectedLicenseProvider.secondTable = new Hashtable();
            ProtectedLicenseProvider.eighthText = "";
            ProtectedLicenseProvider.eighthTextSet = false;
            ProtectedLicenseProvider.ninthText = "";
            ProtectedLicenseProvider.ninthTextSet = false;
        }

        private static int GetCheckValue()
        {
            // Returns the same literal as the CheckValue constant, which GetLicense compares
            // against.
            return 1718264361;
        }

        private void OnDoWork(object e, DoWorkEventArgs l)
        {
            // The argument array must keep the order that GetLicense builds: context, type,
            // instance, then the bool flag; the cast to bool throws if index 3 is not one.
            object[] array = (object[])l.Argument;
            LicenseContext licenseContext = array[0] as LicenseContext;
            Type type = array[1] as Type;
            object obj = array[2];
            bool b = (bool)array[3];
            bool flag = false;
            object syncObj = null;
            try
            {
                // The Enter overload with a ref flag sets the flag only once the lock is actually
                // held, so the finally block releases it only in that case.
                Monitor.Enter(syncObj = SyncRoot, ref flag);
                // The license is returned through l.Result, which is where RunWorkerCompleted
                // receives it.
                l.Result = ResolveLicense(licenseContext, type, obj, b, false, false, false, "", "", null, false, false, false);
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(syncObj);
                }
            }
        }

        private void OnRunWorkerCompleted(object e, RunWorkerCompletedEventArgs l)
        {
            bool flag = false;
            object syncObj = null;
            try
            {
                Monitor.Enter(syncObj = SyncRoot, ref flag);
                // Finish runs under the same lock as resolution, so it cannot interleave with a
                // resolution still in progress elsewhere.
                LicenseCoordinator.Default.Finish();
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(syncObj);
                }
            }
        }

        public override License GetLicense(LicenseContext e, Type l, object p, bool r)
        {
            // The coordinator is marked active before the reentrancy check, so nested calls also
            // mark it.
            LicenseCoordinator.Default.IsActive = true;
            // While one resolution is under way, any further call gets an empty-key
            // ProviderLicense at once instead of resolving again.
            if (ProtectedLicenseProvider.isBusy)
            {
                return new ProviderLicense(this, "");
            }
            ProtectedLicenseProvider.isBusy = true;
            bool flag = true;
            // A null context counts as runtime; only a design-time context clears the flag that
            // permits the background path.
            if (e != null && e.UsageMode == LicenseUsageMode.Designtime)
            {
                flag = false;
            }
            // When the check value differs from the constant and the context is not design time,
            // resolution moves to a BackgroundWorker and the caller gets a placeholder license
            // straight away; otherwise it runs inline below.
            if (ProtectedLicenseProvider.GetCheckValue() != 1718264361)
            {
                if (flag)
                {
                    BackgroundWorker backgroundWorker = new BackgroundWorker();
                    backgroundWorker.DoWork += this.OnDoWork;
                    backgroundWorker.RunWorkerCompleted += this.OnRunWorkerCompleted;
                    backgroundWorker.RunWorkerAsync(new object[]
                    {
                        e,
                        l,
                        p,
                        r
                    });
                    return new ProviderLicense(this, "");
                }
            }
            // The inline path does not take SyncRoot, unlike the worker and EnsureInitialized
            // paths; it clears isBusy and calls Finish only after ResolveLicense returns.
            License result = this.ResolveLicense(e, l, p, r, false, false, false, "", "", null, false, false, false);
            ProtectedLicenseProvider.isBusy = false;
            LicenseCoordinator.Default.Finish();
            return result;
        }

        internal static void EnsureInitialized()
        {
            bool flag;
            object obj = null;
            // isInitialized is set before the lock is taken, so a second call, including a
            // concurrent one that reads it as true, skips the work instead of waiting.
            if (!ProtectedLicenseProvider.isInitialized)
            {
                ProtectedLicenseProvider.isInitialized = true;
                flag = false;
                try
                {
                    Monitor.Enter(obj = SyncRoot, ref flag);
                    // Resolves against the provider's own type with a null context, passing true
                    // as both the instance and the bool argument.
                    new ProtectedLicenseProvider().ResolveLicense(null, typeof(ProtectedLicenseProvider), true, true, false, false, false, "", "", null, false, false, false);
                    LicenseCoordinator.Default.Finish();
                }
                finally
                {
                    if (flag)
                    {
                        Monitor.Exit(obj);
                    }
                }
            }
        }

        internal static string BuildDesignTimeMessage(string e)
        {
            // GetLicenseDirectory is evaluated against LicenseManager.CurrentContext, so at design
            // time this can point at the assembly's resolved location instead of its runtime path.
            string text = GetLicenseDirectory(LicenseManager.CurrentContext);
            return string.Format(ResourceStrings.GetString(42506), text, typeof(ProtectedLicenseProvider).Assembly.GetName().Name + ResourceStrings.GetString(42532) + e);
        }

        internal static string BuildLicenseDirectoryMessage(string e)
        {
            return string.Format(ResourceStrings.GetString(42538), GetLicenseDirectory(LicenseManager.CurrentContext), typeof(ProtectedLicenseProvider).Assembly.GetName().Name + ResourceStrings.GetString(42532) + e);
        }

        internal static string BuildTempPathMessage(string e)
        {
            // Same format as BuildDesignTimeMessage, but with the user's temp directory in place
            // of the license directory.
            return string.Format(ResourceStrings.GetString(42506), Path.GetTempPath(), typeof(ProtectedLicenseProvider).Assembly.GetName().Name + ResourceStrings.GetString(42532) + e);
        }

        internal static string ComputeHashHex(string e)
        {
            // Null and empty input both yield string.Empty without hashing.
            if (e == null || e.Length == 0)
            {
                return string.Empty;
            }
            // Encoding.Default is the system's active code page, so the same non-ASCII text can
            // hash differently on machines with different code pages.
            byte[] bytes = Encoding.Default.GetBytes(e);
            byte[] data = ResourceStrings.ComputeHash(bytes);
            // BitConverter.ToString emits hyphen-separated uppercase byte pairs; the Replace
            // removes every occurrence of the resource string from that output.
            return BitConverter.ToString(data).Replace(ResourceStrings.GetString(16582), "");
        }

        internal static string GetLicenseDirectory(LicenseContext e)
        {
            string text = null;
            if (e != null)
            {
                // Only a design-time host normally supplies ITypeResolutionService; when it is
                // absent or returns null, the code falls back to the assembly's own location.
                ITypeResolutionService typeResolutionService = (ITypeResolutionService)e.GetService(typeof(ITypeResolutionService));
                if (typeResolutionService != null)
                {
                    text = Path.GetDirectoryName(typeResolutionService.GetPathOfAssembly(typeof(ProtectedLicenseProvider).Assembly.GetName()));
                }
            }
            if (text != null)
            {
                return text;
            }
            text = typeof(ProtectedLicenseProvider).Assembly.CodeBase;
            // A CodeBase beginning with the resource prefix has that prefix removed everywhere in
            // the string; any other CodeBase is discarded in favour of the module's file path.
            if (text.StartsWith(ResourceStrings.GetString(478)))
            {
                text = text.Replace(ResourceStrings.GetString(478), "");
            }
            else
            {
                text = typeof(ProtectedLicenseProvider).Module.FullyQualifiedName;
            }
            return Path.GetDirectoryName(text);
        }

        internal void SeedRandom(int e)
        {
            // The caller's seed becomes x; y, z and w are the fixed SeedY, SeedZ and SeedW
            // constants, so equal seeds give equal sequences.
            this.x = (uint)e;
            this.y = 842502087U;
            this.z = 3579807591U;
            this.w = 273326509U;
        }

        internal int NextRandom()
        {
            // One xorshift128 step: the state shifts down one word and w is rebuilt from the old x
            // and w.
            uint num = this.x ^ this.x << 11;
            this.x = this.y;
            this.y = this.z;
            this.z = this.w;
            this.w = (this.w ^ this.w >> 19 ^ (num ^ num >> 8));
            // Masking keeps 31 bits; a result of int.MaxValue is thrown away and the generator
            // steps again, so results lie between 0 and int.MaxValue - 1.
            uint num2 = this.w & 2147483647U;
            if (num2 != 2147483647U)
            {
                return (int)num2;
            }
            return this.NextRandom();
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr GetCurrentProcess();

        [DllImport("user32.dll")]
        internal static extern bool EnableWindow(IntPtr p0, bool p1);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(IntPtr p0, int p1);

        /// <summary>
        /// The buffer length is passed by reference so the native call can report the size it
        /// needs.
        /// </summary>
        [DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(IntPtr p0, ref long p1);

        [DllImport("kernel32", SetLastError = true)]
        private static extern uint GetFileSize(uint p0, IntPtr p1);

        [DllImport("kernel32", SetLastError = true)]
        private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

        /// <summary>
        /// CreateFile is declared twice: this overload returns the handle as uint for the
        /// uint-based GetFileSize, ReadFile, WriteFile and CloseHandle, while CreateFileHandle
        /// returns it as IntPtr.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern uint CreateFile(string p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6);

        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern IntPtr CreateFileHandle(string p0, uint p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(uint p0);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint GetModuleFileName([In] IntPtr p0, [Out] StringBuilder p1, [In][MarshalAs(UnmanagedType.U4)] int p2);

        private const int CheckValue = 1718264361;

        /// <summary>
        /// Equals 1/2^31; multiplying a NextRandom result by it gives a double in [0, 1), for
        /// example 1073741824 × scale = 0.5.
        /// </summary>
        private const double IntToDoubleScale = 4.656612873077393E-10;

        /// <summary>
        /// Equals 1/2^32, the matching scale for a full 32-bit unsigned value.
        /// </summary>
        private const double UIntToDoubleScale = 2.3283064365386963E-10;

        private const uint SeedY = 842502087U;

        private const uint SeedZ = 3579807591U;

        private const uint SeedW = 273326509U;

        /// <summary>
        /// Standard Win32 access rights and creation dispositions for CreateFile: GENERIC_WRITE is
        /// 0x40000000, GENERIC_READ is 0x80000000, and the share and disposition values follow the
        /// Windows headers.
        /// </summary>
        private const uint GenericWrite = 1073741824U;

        private const uint GenericRead = 2147483648U;

        private const uint FileShareRead = 1U;

        private const uint FileShareWrite = 2U;

        private const uint CreateNew = 1U;

        private const uint CreateAlways = 2U;

        private const uint OpenExisting = 3U;

        private const uint OpenAlways = 4U;

        internal static object SyncRoot;

        internal static object CacheLock;

        /// <summary>
        /// SortedList keeps its entries ordered by key, and every key has to be comparable with the
        /// others already stored.
        /// </summary>
        private static SortedList cachedLicenses;

        private static SortedList cachedTypes;

        /// <summary>
        /// Reentrancy guard for GetLicense; only the inline path clears it again.
        /// </summary>
        private static bool isBusy;

        /// <summary>
        /// Once-only guard for EnsureInitialized; nothing shown clears it.
        /// </summary>
        private static bool isInitialized;

        internal static byte[] emptyBlob;

        internal static byte[] EncodedKeyA;

        internal static byte[] EncodedKeyB;

        internal static string ServerAddress;

        internal static string ServerPath;

        private static System.Timers.Timer checkTimer;

        private static DateTime lastCheckTime;

        private static byte[] licenseData;

        private static bool isLoaded;

        private static string machineId;

        private static string productName;

        private static string productVersion;

        private static string licenseFilePath;

        private static bool isExpired;

        private static bool isChecked;

        private static object stateLock;

        private static bool isValidated;

        internal static bool IsTrialMode;

        internal static int LicenseStatus;

        internal static LicenseState CurrentState;

        private static string statusMessage;

        internal static string LicenseKey;

        internal static string UserName;

        private static string firstText;

        private static bool firstTextSet;

        private static string secondText;

        private static bool secondTextSet;

        private static string thirdText;

        private static bool thirdTextSet;

        private static string fourthText;

        private static bool fourthTextSet;

        private static Hashtable firstTable;

        private static string fifthText;

        private static bool fifthTextSet;

        private static string sixthText;

        private static bool sixthTextSet;

        private static string seventhText;

        private static bool seventhTextSet;

        private static Hashtable secondTable;

        private static string eighthText;

        private static bool eighthTextSet;

        private static string ninthText;

        private static bool ninthTextSet;

        /// <summary>
        /// xorshift128 state for NextRandom; each provider instance has its own copy, so separate
        /// instances do not share a sequence.
        /// </summary>
        private uint x;

        private uint y;

        private uint z;

        private uint w;

        private uint bitBuffer;
    }
}
