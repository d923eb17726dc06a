/*
 * Finds local network addresses, ranks them, opens a listener per address and raises session
 * events. It reads a macOS hardware serial number, and loads and saves an encrypted license
 * record. zBS collects addresses from interfaces that are up, sorts them with ScoreAddress, wraps
 * each one in an lB3 listener, and stops them by polling until none is active. MacHardware queries
 * IOKit once per process and caches the result under a lock, with an external process and then a
 * constant as fallbacks. iBq turns its fields into name/value text keyed by LicenseKeys, encrypts
 * it with CBC and Base64-encodes it, and Load reverses the steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace TALNOZO
{
	internal partial class jBN : LicenseProvider
	{
		internal partial class zBS
		{
			/// <summary>
			/// Subscription never takes a lock: each accessor reads the handler, builds a combined
			/// delegate, and stores it with CompareExchange only if the field still holds what was
			/// read. If another thread changed it first, the loop retries with the newer value, so
			/// concurrent subscribers are never lost.
			/// </summary>
			public event EventHandler<oB9> SessionStarted
			{
				add
				{
					EventHandler<oB9> eventHandler = aWT;
					EventHandler<oB9> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<oB9> value2 = (EventHandler<oB9>)Delegate.Combine(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange(ref aWT, value2, eventHandler2);
					}
					while ((object)eventHandler != eventHandler2);
				}
				remove
				{
					EventHandler<oB9> eventHandler = aWT;
					EventHandler<oB9> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<oB9> value2 = (EventHandler<oB9>)Delegate.Remove(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange(ref aWT, value2, eventHandler2);
					}
					while ((object)eventHandler != eventHandler2);
				}
			}

			/// <summary>
			/// Uses the same compare-and-swap retry loop as SessionStarted, on the QWC field.
			/// </summary>
			public event EventHandler<oB9> SessionEnded
			{
				add
				{
					EventHandler<oB9> eventHandler = QWC;
					EventHandler<oB9> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<oB9> value2 = (EventHandler<oB9>)Delegate.Combine(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange(ref QWC, value2, eventHandler2);
					}
					while ((object)eventHandler != eventHandler2);
				}
				remove
				{
					EventHandler<oB9> eventHandler = QWC;
					EventHandler<oB9> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<oB9> value2 = (EventHandler<oB9>)Delegate.Remove(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange(ref QWC, value2, eventHandler2);
					}
					while ((object)eventHandler != eventHandler2);
				}
			}

			/// <summary>
			/// Uses the same compare-and-swap retry loop as SessionStarted, on the tWt field.
			/// </summary>
			public event EventHandler<YBa> Notified
			{
				add
				{
					EventHandler<YBa> eventHandler = tWt;
					EventHandler<YBa> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<YBa> value2 = (EventHandler<YBa>)Delegate.Combine(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange(ref tWt, value2, eventHandler2);
					}
					while ((object)eventHandler != eventHandler2);
				}
				remove
				{
					EventHandler<YBa> eventHandler = tWt;
					EventHandler<YBa> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<YBa> value2 = (EventHandler<YBa>)Delegate.Remove(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange(ref tWt, value2, eventHandler2);
					}
					while ((object)eventHandler != eventHandler2);
				}
			}

			/// <summary>
			/// Scores start at 1000. Loopback drops to 300 and skips the interface check. Other
			/// IPv4 addresses rise to 1100, except 169.254.x.x, which drops to 0. An IPv4 address
			/// on the first active interface that has a gateway ends at 2100. An IPv6 address
			/// elsewhere stays at 1000.
			/// </summary>
			private int ScoreAddress(IPAddress address)
			{
				int num = 1000;
				if (IPAddress.IsLoopback(address))
				{
					num = 300;
				}
				else if (address.AddressFamily == AddressFamily.InterNetwork)
				{
					num += 100;
					if (address.GetAddressBytes().Take(2).SequenceEqual(new byte[2] { 169, 254 }))
					{
						num = 0;
					}
				}
				// Only non-loopback, non-link-local addresses reach this check, so their ranking
				// depends on the gateway interface.
				if (num > 500)
				{
					IEnumerator<NetworkInterface> enumerator = GetActiveInterfaces().GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							NetworkInterface current = enumerator.Current;
							IPInterfaceProperties iPProperties = current.GetIPProperties();
							if (iPProperties.GatewayAddresses.Any())
							{
								if (iPProperties.UnicastAddresses.Any((UnicastIPAddressInformation info) => info.Address.Equals(address)))
								{
									num += 1000;
								}
								// The loop stops at the first interface with a gateway whether or
								// not it owns the address, so only one interface can add the 1000
								// bonus.
								break;
							}
						}
					}
					finally
					{
						if (enumerator != null)
						{
							enumerator.Dispose();
						}
					}
				}
				return num;
			}

			/// <summary>
			/// GetAllNetworkInterfaces runs as soon as the query is built, so a
			/// NetworkInformationException is caught here. The address then simply gets no gateway
			/// bonus.
			/// </summary>
			private static IEnumerable<NetworkInterface> GetActiveInterfaces()
			{
				try
				{
					return from l in NetworkInterface.GetAllNetworkInterfaces()
						where l.OperationalStatus == OperationalStatus.Up
						select l;
				}
				catch (NetworkInformationException)
				{
					return Enumerable.Empty<NetworkInterface>();
				}
			}

			/// <summary>
			/// Unlike GetActiveInterfaces, this path does not catch interface-listing exceptions,
			/// so they reach the caller.
			/// </summary>
			public IEnumerable<IPAddress> GetAddresses()
			{
				List<IPAddress> list = new List<IPAddress>();
				IEnumerator<NetworkInterface> enumerator = (from l in NetworkInterface.GetAllNetworkInterfaces()
					where l.OperationalStatus == OperationalStatus.Up
					select l).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						NetworkInterface current = enumerator.Current;
						foreach (UnicastIPAddressInformation unicastAddress in current.GetIPProperties().UnicastAddresses)
						{
							// IPAddress.Equals removes an address that appears on several
							// interfaces, so each address gets one listener.
							if (!list.Contains(unicastAddress.Address))
							{
								list.Add(unicastAddress.Address);
							}
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
				// Sorts best-first, so the gateway IPv4 address is tried first. OrderByDescending
				// keeps discovery order among equal scores, and each score call enumerates the
				// interfaces again.
				return list.OrderByDescending(GetAddressScore).ToList();
			}

			/// <summary>
			/// Ends with at least one active listener or throws. With allowPartial false, any
			/// SocketException on any address stops the listeners already started before throwing.
			/// </summary>
			public zBS ListenOnAll(int port, bool allowPartial = true)
			{
				IEnumerable<IPAddress> enumerable = GetAddresses();
				bool flag = false;
				foreach (IPAddress item in enumerable)
				{
					try
					{
						AddListener(item, port);
					}
					catch (SocketException)
					{
						flag = true;
					}
				}
				// This is checked before the partial-failure case, so a total failure always
				// throws even when allowPartial is true.
				if (!IsListening)
				{
					throw new InvalidOperationException(oBd.YBA.lby(49314));
				}
				if (flag && !allowPartial)
				{
					// Passing abortThreads false closes the listeners without calling Woy on their
					// sessions.
					Stop(abortThreads: false);
					throw new InvalidOperationException(oBd.YBA.lby(49314));
				}
				return this;
			}

			/// <summary>
			/// Registers the listener in qWy, which IsListening, SessionCount and Stop all read,
			/// and returns this so calls can be chained.
			/// </summary>
			public zBS AddListener(IPAddress address, int port)
			{
				lB3 item = new lB3(this, address, port);
				qWy.Add(item);
				return this;
			}

			/// <summary>
			/// Does not throw when binding fails. Only the text of the most recent exception is
			/// kept in oWl, and the result may have no active listener.
			/// </summary>
			public zBS ListenOnFamily(int port, AddressFamily family)
			{
				foreach (IPAddress item in from address in GetAddresses()
					where address.AddressFamily == family
					select address)
				{
					try
					{
						AddListener(item, port);
					}
					catch (Exception ex)
					{
						oWl = ex.ToString();
					}
				}
				return this;
			}

			/// <summary>
			/// True as soon as any one listener's underlying TcpListener reports Active.
			/// </summary>
			public bool IsListening => qWy.Any((lB3 l) => l.tctMRJ9pw4().IsActive);

			/// <summary>
			/// Returns only once every listener reports inactive, then empties qWy so listeners can
			/// be added again.
			/// </summary>
			public void Stop(bool abortThreads)
			{
				if (abortThreads)
				{
					foreach (lB3 item in qWy)
					{
						// The sessions are copied to an array before Woy is called on each, so the
						// source collection can change while the loop runs.
						oB9[] array = item.Fa4Mn2ogh2().ToArray();
						foreach (oB9 oB in array)
						{
							oB.Woy();
						}
					}
				}
				// All stops at the first false result, and this lambda always returns true, so
				// ofxMwv7wf9(true) runs on every listener.
				qWy.All((lB3 l) =>
				{
					l.ofxMwv7wf9(true);
					return true;
				});
				// Polls every 100 ms and has no timeout.
				while (qWy.Any((lB3 l) => l.tctMRJ9pw4().IsActive))
				{
					Thread.Sleep(100);
				}
				qWy.Clear();
			}

			/// <summary>
			/// Sums each listener's own session count, so the total is zero after Stop clears qWy.
			/// </summary>
			public int SessionCount => qWy.Sum((lB3 l) => l.ctJML4Debg());

			internal void OnNotified(YBa args)
			{
				// The handler is copied to a local first, so a concurrent unsubscribe cannot make
				// it null between the check and the call.
				EventHandler<YBa> eventHandler = tWt;
				if (eventHandler != null)
				{
					eventHandler(this, args);
				}
			}

			internal void OnSessionStarted(lB3 listener, oB9 session)
			{
				EventHandler<oB9> eventHandler = aWT;
				if (eventHandler != null)
				{
					eventHandler(this, session);
				}
			}

			internal void OnSessionEnded(lB3 listener, oB9 session)
			{
				EventHandler<oB9> eventHandler = QWC;
				if (eventHandler != null)
				{
					eventHandler(this, session);
				}
			}

			private int GetAddressScore(IPAddress address)
			{
				return ScoreAddress(address);
			}
		}

		/// <summary>
		/// Exists to expose TcpListener's protected Active flag, which IsListening and Stop read
		/// through IsActive.
		/// </summary>
		internal class ActiveTcpListener : TcpListener
		{
			public ActiveTcpListener(IPEndPoint localEndPoint)
				: base(localEndPoint)
			{
			}

			public ActiveTcpListener(IPAddress localAddress, int port)
				: base(localAddress, port)
			{
			}

			public bool IsActive => Active;
		}

		/// <summary>
		/// Pointer-sized fields give the same layout as CoreFoundation's signed, word-sized
		/// CFIndex, so the struct can be passed by value to CFStringGetCharacters.
		/// </summary>
		internal struct CFRange
		{
			private readonly IntPtr location;

			private readonly IntPtr length;

			/// <summary>
			/// ToInt32 throws OverflowException on a 64-bit process if the stored value does not
			/// fit in an int.
			/// </summary>
			public int Location => location.ToInt32();

			public int Length => length.ToInt32();

			public CFRange(long location, long length)
			{
				this.location = new IntPtr(location);
				this.length = new IntPtr(length);
			}
		}

		internal class MacHardware
		{
			private const string CoreFoundationPath = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

			private const string IOKitPath = "/System/Library/Frameworks/IOKit.framework/IOKit";

			/// <summary>
			/// resolved, serialNumber and syncRoot form a process-wide cache. After the first call
			/// finishes, every later call returns the stored value without querying again.
			/// </summary>
			private static bool resolved = false;

			private static string serialNumber = "";

			private static object syncRoot = new object();

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
			private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
			private static extern IntPtr IOServiceMatching(string name);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
			private static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
			private static extern int IOObjectRelease(uint entry);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringCreateWithCharacters")]
			private static extern IntPtr CFStringCreateWithCharacters(IntPtr allocator, string chars, int numChars);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringGetCharacters")]
			private static extern IntPtr CFStringGetCharacters(IntPtr theString, CFRange range, IntPtr buffer);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringGetCharactersPtr")]
			private static extern IntPtr CFStringGetCharactersPtr(IntPtr theString);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
			public static extern uint CFGetTypeID(IntPtr cf);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
			public static extern uint CFStringGetTypeID();

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringGetLength")]
			private static extern int CFStringGetLength(IntPtr theString);

			/// <summary>
			/// Passes value.Length UTF-16 units with CharSet.Unicode, so the whole managed string
			/// is copied. A null value throws on .Length.
			/// </summary>
			public static IntPtr CreateCFString(string value)
			{
				return CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
			}

			/// <summary>
			/// Returns null for a null handle. It uses CoreFoundation's internal UTF-16 buffer when
			/// one is exposed; otherwise it copies num characters into a temporary buffer of num*2
			/// bytes, for example 24 bytes for 12 characters, and frees it after building the
			/// string.
			/// </summary>
			private static unsafe string ReadCFString(IntPtr handle)
			{
				if (handle == IntPtr.Zero)
				{
					return null;
				}
				int num = CFStringGetLength(handle);
				IntPtr intPtr = CFStringGetCharactersPtr(handle);
				IntPtr intPtr2 = IntPtr.Zero;
				if (intPtr == IntPtr.Zero)
				{
					CFRange range = new CFRange(0L, num);
					intPtr2 = Marshal.AllocCoTaskMem(num * 2);
					CFStringGetCharacters(handle, range, intPtr2);
					intPtr = intPtr2;
				}
				// The string is built before the buffer is freed, so the managed copy never points
				// at released memory.
				string result = new string((char*)(void*)intPtr, 0, num);
				if (intPtr2 != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(intPtr2);
				}
				return result;
			}

			public static string GetSerialNumber()
			{
				lock (syncRoot)
				{
					if (resolved)
					{
						return serialNumber;
					}
					// The flag is set before the lookup is tried, so a failed lookup is not
					// retried; the fallback result is cached instead.
					resolved = true;
					try
					{
						string text = string.Empty;
						// Master port 0 selects the default port. A return of 0 means no service
						// matched, and then the property read and release are skipped.
						uint num = IOServiceGetMatchingService(0u, IOServiceMatching(oBd.YBA.lby(49368)));
						if (num != 0)
						{
							IntPtr intPtr = IORegistryEntryCreateCFProperty(num, CreateCFString(oBd.YBA.lby(49416)), IntPtr.Zero, 0u);
							if (intPtr != IntPtr.Zero)
							{
								text = ReadCFString(intPtr);
							}
							// The service handle is released after the property has been read into
							// managed text.
							IOObjectRelease(num);
						}
						serialNumber = text;
						// Throwing on an empty result sends control into the catch block, which
						// tries the process fallback.
						if (serialNumber == null || serialNumber.Length == 0)
						{
							throw new Exception();
						}
						return text;
					}
					catch
					{
						try
						{
							// Runs an external program with no window and output redirected, under
							// the current user name. Stderr is drained after stdout.
							Process process = Process.Start(new ProcessStartInfo(oBd.YBA.lby(49464))
							{
								Arguments = oBd.YBA.lby(49472),
								CreateNoWindow = true,
								RedirectStandardOutput = true,
								RedirectStandardError = true,
								RedirectStandardInput = true,
								UserName = Environment.UserName,
								UseShellExecute = false
							});
							string text2 = process.StandardOutput.ReadToEnd();
							process.StandardError.ReadToEnd();
							if (text2 == null)
							{
								text2 = "";
							}
							// Accepts the output only if it contains the same key name used for
							// the IOKit property. It then takes the last space-separated token and
							// trims quotes and line breaks, so a line ending in a quoted value
							// yields the value alone.
							if (text2.IndexOf(oBd.YBA.lby(49416)) >= 0)
							{
								string[] array = text2.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
								serialNumber = array[array.Length - 1].Trim('"', '\r', '\n');
								return serialNumber;
							}
						}
						catch
						{
						}
						// Reached when both lookups fail or the output lacks the key. The constant
						// is cached like a real serial.
						serialNumber = oBd.YBA.lby(49618);
						return serialNumber;
					}
				}
			}
		}

		/// <summary>
		/// Static string table filled once by the static constructor. iBq matches the names
		/// ProductIdKey through ExtraKey against decrypted entries and writes them when saving.
		/// </summary>
		internal class LicenseKeys
		{
			internal static string Text01;

			internal static string Text02;

			internal static string Text03;

			internal static string Text04;

			internal static string Text05;

			internal static string Text06;

			internal static string Text07;

			internal static string Text08;

			internal static string Text09;

			internal static string Text10;

			internal static string Text11;

			internal static string Text12;

			internal static string Text13;

			internal static string Text14;

			internal static string Text15;

			internal static string Text16;

			internal static string Text17;

			internal static string Text18;

			internal static string Text19;

			internal static string Text20;

			internal static string Text21;

			internal static string Text22;

			internal static string Text23;

			internal static string Text24;

			internal static string Text25;

			internal static string Text26;

			internal static string ProductIdKey;

			internal static string VersionKey;

			internal static string UserCountKey;

			internal static string FeatureMaskKey;

			internal static string MachineIdKey;

			internal static string StartDateKey;

			internal static string EndDateKey;

			internal static string LicenseeKey;

			internal static string CheckDateKey;

			internal static string EnabledKey;

			internal static string CompanyKey;

			internal static string ExtraKey;

			internal static string Text27;

			internal static string Text28;

			/// <summary>
			/// All values come from oBd.YBA.lby lookups by integer, so changing a number changes
			/// the name that Load expects and Save writes.
			/// </summary>
			static LicenseKeys()
			{
				Text01 = oBd.YBA.lby(49626);
				Text02 = oBd.YBA.lby(49672);
				Text03 = oBd.YBA.lby(49688);
				Text04 = oBd.YBA.lby(49738);
				Text05 = oBd.YBA.lby(49778);
				Text06 = oBd.YBA.lby(49816);
				Text07 = oBd.YBA.lby(49848);
				Text08 = oBd.YBA.lby(49886);
				Text09 = oBd.YBA.lby(49928);
				Text10 = oBd.YBA.lby(49970);
				Text11 = oBd.YBA.lby(50008);
				Text12 = oBd.YBA.lby(50046);
				Text13 = oBd.YBA.lby(50092);
				Text14 = oBd.YBA.lby(50126);
				Text15 = oBd.YBA.lby(50188);
				Text16 = oBd.YBA.lby(50220);
				Text17 = oBd.YBA.lby(50246);
				Text18 = oBd.YBA.lby(50276);
				Text19 = oBd.YBA.lby(50300);
				Text20 = oBd.YBA.lby(50338);
				Text21 = oBd.YBA.lby(50370);
				Text22 = oBd.YBA.lby(50412);
				Text23 = oBd.YBA.lby(50448);
				Text24 = oBd.YBA.lby(50486);
				Text25 = oBd.YBA.lby(50520);
				Text26 = oBd.YBA.lby(50556);
				ProductIdKey = oBd.YBA.lby(6560);
				VersionKey = oBd.YBA.lby(6362);
				UserCountKey = oBd.YBA.lby(6536);
				FeatureMaskKey = oBd.YBA.lby(6386);
				MachineIdKey = oBd.YBA.lby(6320);
				StartDateKey = oBd.YBA.lby(6332);
				EndDateKey = oBd.YBA.lby(6422);
				LicenseeKey = oBd.YBA.lby(6524);
				CheckDateKey = oBd.YBA.lby(6500);
				EnabledKey = oBd.YBA.lby(2158);
				CompanyKey = oBd.YBA.lby(6374);
				ExtraKey = oBd.YBA.lby(6434);
				Text27 = oBd.YBA.lby(50584);
				Text28 = oBd.YBA.lby(25024);
			}
		}

		internal partial class iBq
		{
			/// <summary>
			/// OP3, fPb and iPx come from the StartDateKey, EndDateKey and CheckDateKey entries.
			/// lPm, vPW, APw, VPo and dPP come from ProductIdKey, VersionKey, UserCountKey,
			/// FeatureMaskKey and MachineIdKey.
			/// </summary>
			internal DateTime OP3;

			internal DateTime fPb;

			internal DateTime iPx;

			internal int lPm;

			internal int vPW;

			internal int APw;

			internal ulong dPP;

			internal int VPo;

			internal string licensee;

			internal bool jPL;

			internal string company;

			internal string extra;

			private string QPf;

			/// <summary>
			/// Defaults apply to any entry missing from loaded data: both dates set to today at
			/// midnight, iPx set to 1700-01-01, APw set to 1, jPL true, and strings empty.
			/// </summary>
			public iBq()
			{
				OP3 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
				fPb = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
				iPx = new DateTime(1700, 1, 1);
				APw = 1;
				licensee = "";
				jPL = true;
				company = "";
				extra = "";
				QPf = "";
			}

			/// <summary>
			/// Base64, decryption and padding errors occur before the try block, so they reach the
			/// caller as exceptions. Only parsing errors return false, and fields assigned before
			/// the failing entry keep their new values.
			/// </summary>
			internal bool Load(string data, byte[] key, byte[] iv)
			{
				byte[] array = Convert.FromBase64String(data);
				SymmetricAlgorithm symmetricAlgorithm = oBd.YBA.MbI();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(array, 0, array.Length);
				// FlushFinalBlock handles the final block and strips padding, and it throws if the
				// key, IV or data don't match.
				cryptoStream.FlushFinalBlock();
				byte[] array2 = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				// Decrypted bytes are read as UTF-16, matching Encoding.Unicode in Save.
				data = Encoding.Unicode.GetString(array2, 0, array2.Length);
				try
				{
					string[] array3 = data.Split('|');
					// Tokens are read in pairs of name and value. With 5 tokens the loop runs
					// twice and token 4 is ignored. A value containing '|' shifts every later
					// pair.
					for (int i = 0; i < array3.Length / 2; i++)
					{
						string name = array3[i * 2];
						string value = array3[i * 2 + 1];
						// Unknown names are skipped. If a name repeats, the later value wins.
						if (name == LicenseKeys.ProductIdKey)
						{
							lPm = ParseInt(value);
						}
						else if (name == LicenseKeys.VersionKey)
						{
							vPW = ParseInt(value);
						}
						else if (name == LicenseKeys.UserCountKey)
						{
							APw = ParseInt(value);
						}
						else if (name == LicenseKeys.FeatureMaskKey)
						{
							VPo = ParseInt(value);
						}
						else if (name == LicenseKeys.MachineIdKey)
						{
							dPP = ParseULong(value);
						}
						else if (name == LicenseKeys.StartDateKey)
						{
							OP3 = ParseDate(value);
						}
						else if (name == LicenseKeys.EndDateKey)
						{
							fPb = ParseDate(value);
						}
						else if (name == LicenseKeys.CheckDateKey)
						{
							iPx = ParseDate(value);
						}
						else if (name == LicenseKeys.EnabledKey)
						{
							jPL = ParseBool(value);
						}
						else if (name == LicenseKeys.LicenseeKey)
						{
							licensee = value;
						}
						else if (name == LicenseKeys.CompanyKey)
						{
							company = value;
						}
						else if (name == LicenseKeys.ExtraKey)
						{
							extra = value;
						}
					}
				}
				catch
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Exact, case-sensitive comparison with one lookup string; any other value gives
			/// false.
			/// </summary>
			internal bool ParseBool(string value)
			{
				return value == oBd.YBA.lby(3852);
			}

			/// <summary>
			/// Convert.ToInt32 returns 0 for null and throws FormatException or OverflowException
			/// for bad text, which Load turns into false.
			/// </summary>
			internal int ParseInt(string value)
			{
				return Convert.ToInt32(value);
			}

			internal ulong ParseULong(string value)
			{
				return Convert.ToUInt64(value);
			}

			/// <summary>
			/// Expects a four-digit year, then two-digit month and day at offsets 0, 4 and 6. Text
			/// after eight characters is ignored; shorter text or an invalid date throws.
			/// </summary>
			internal DateTime ParseDate(string value)
			{
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
			}

			/// <summary>
			/// Rebuilds QPf from scratch, with each key name followed by its value through yP6 in a
			/// fixed order. It then encrypts with the same algorithm and CBC mode as Load, so Load
			/// needs the same key and IV.
			/// </summary>
			internal string Save(byte[] key, byte[] iv)
			{
				QPf = "";
				AppendItem(LicenseKeys.ProductIdKey);
				yP6(lPm);
				AppendItem(LicenseKeys.VersionKey);
				yP6(vPW);
				AppendItem(LicenseKeys.UserCountKey);
				yP6(APw);
				AppendItem(LicenseKeys.FeatureMaskKey);
				yP6(VPo);
				AppendItem(LicenseKeys.MachineIdKey);
				yP6(dPP);
				AppendItem(LicenseKeys.StartDateKey);
				yP6(OP3);
				AppendItem(LicenseKeys.EndDateKey);
				yP6(fPb);
				AppendItem(LicenseKeys.CheckDateKey);
				yP6(iPx);
				AppendItem(LicenseKeys.EnabledKey);
				yP6(jPL);
				AppendItem(LicenseKeys.LicenseeKey);
				yP6(licensee);
				AppendItem(LicenseKeys.CompanyKey);
				yP6(company);
				AppendItem(LicenseKeys.ExtraKey);
				yP6(extra);
				byte[] bytes = Encoding.Unicode.GetBytes(QPf);
				SymmetricAlgorithm symmetricAlgorithm = oBd.YBA.MbI();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(bytes, 0, bytes.Length);
				cryptoStream.FlushFinalBlock();
				byte[] inArray = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				// After Save, QPf holds the Base64 result rather than the plain text.
				QPf = Convert.ToBase64String(inArray);
				return QPf;
			}

			/// <summary>
			/// The separator is written only when QPf already has content, so the text never starts
			/// with a separator.
			/// </summary>
			internal void AppendItem(string item)
			{
				if (QPf.Length > 0)
				{
					QPf += oBd.YBA.lby(25814);
				}
				QPf += item;
			}
		}
	}
}
