/*
 * Enforces license limits at runtime through helper classes nested in a LicenseProvider subclass.
 * Timer-driven checkers (an HTTP server heartbeat, network sessions, a lock timer, an expiration
 * date, trial days and usage count) read options from a CBc instance. When a limit is passed, they
 * record a status through ne8.Reb.mpZ(), may show a message, and may call G3e(i3f(), 1). The
 * heartbeat classes send a request holding a fresh random nonce and the session Guid. They count a
 * reply only if it echoes those values, so lastResponse goes stale once replies stop. The date,
 * trial and usage timers lock on the shared Rxr object and save their iBq state through g3x. The
 * file also holds an enumerator over an RBh collection, a small HTTP channel and an RSA subclass
 * doing raw modular exponentiation with feL.
 */
using System;
using System.Collections;
using System.ComponentModel;

using EBU;
using oBd;

namespace TALNOZO {
	internal partial class jBN : LicenseProvider {
		/// <summary>
		/// Each MoveNext fetches one QBG item from the RBh source and wraps it in a new bB5, which
		/// becomes Current; after Dispose, MoveNext returns false and Reset does nothing.
		/// </summary>
		private class LicenseEnumerator : System.Collections.Generic.IEnumerator<KBK>, IEnumerator, IDisposable {
			private readonly RBh source;
			private bool disposed;
			private KBK current;
			/// <summary>
			/// The collection is reset here so enumeration starts from its beginning; a null
			/// collection is accepted, and every MoveNext then returns false because GetNext yields
			/// null.
			/// </summary>
			internal LicenseEnumerator(RBh collection) {
				TBZ.SLV0fFIsptsZtjvFft17();
				Current = null;
				source = collection;
				if(collection != null) {
					collection.Reset(); 
				}
			}
			public KBK Current {
				get { return current; }
				private set { current = value; }
			}
			object IEnumerator.Current {
				get { return Current; }
			}
			public bool MoveNext() {
				if(!disposed) {
					// Enumeration ends at the first null item; Current keeps the last wrapped item
					// rather than being cleared.
					QBG item = GetNext(source);
					if(item != null) {
						Current = new bB5(item);
						return true;
					}
				}
				return false;
			}
			/// <summary>
			/// Requests one item from f5R with first argument -1; the fetched count is ignored, so
			/// the end is detected only by a null item.
			/// </summary>
			internal static QBG GetNext(RBh collection) {
				if(collection == null) {
					return null;
				}
				QBG item = null;
				uint fetched;
				collection.f5R(-1, 1, out item, out fetched);
				return item;
			}
			public void Reset() {
				if(!disposed && source != null) source.Reset();
			}
			/// <summary>
			/// Only sets the flag that stops MoveNext and Reset; the source collection is left
			/// untouched.
			/// </summary>
			public void Dispose() {
				if(!disposed) {
					disposed = true;
				}
			}
		}
		internal class HttpLicenseChannel {
			private string url;
			public HttpLicenseChannel(string address) {
				TBZ.SLV0fFIsptsZtjvFft17();
				url = string.Empty;
				url = address;
				// Substring drops exactly five characters, so the suffix matched by EndsWith is
				// expected to be five characters long; other addresses pass through unchanged.
				if(url.EndsWith(YBA.lby(55786))) {
					url = url.Substring(0, url.Length - 5) + YBA.lby(55800);
				}
			}
			public byte[] Send(byte[] data) {
				return Post(url, data);
			}
			/// <summary>
			/// A new WebClient is created per call with one fixed header; any failure, including a
			/// malformed URI or network error, returns an empty array instead of throwing, which
			/// callers then reject by their minimum length of 8.
			/// </summary>
			private static byte[] Post(string address, byte[] data) {
				try {
					System.Net.WebClient client = new System.Net.WebClient();
					client.Headers.Add(YBA.lby(55814), YBA.lby(55842));
					return client.UploadData(new Uri(address), YBA.lby(55912), data);
				} catch(Exception) {
					return new byte[0];
				}
			}
		}
		/// <summary>
		/// Static one-shot callback: the lock and the triggered flag let p3G(true) run at most
		/// once, and only while MwQ is true, after which the timer is disposed.
		/// </summary>
		private class ShutdownTimer {
			internal static System.Threading.Timer Timer;
			private static bool triggered;
			private static object syncRoot;
			internal static void OnTimer(object state) {
				lock (syncRoot) {
					if(!triggered && MwQ == true) {
						triggered = true;
						p3G(true);
						StopTimer();
					}
				}
			}
			/// <summary>
			/// Can be called repeatedly; a null Timer is skipped and the field is cleared either
			/// way.
			/// </summary>
			public static void StopTimer() {
				if(Timer != null) Timer.Dispose();
				Timer = null;
			}
			public ShutdownTimer() { TBZ.SLV0fFIsptsZtjvFft17(); }
			static ShutdownTimer() {
				TBZ.SLV0fFIsptsZtjvFft17();
				triggered = false;
				syncRoot = new object();
			}
		}
		/// <summary>
		/// OnTimer sends one request per tick; each verified reply refreshes lastResponse, and once
		/// timeoutSeconds pass without one the license status is marked and HandleExpired runs.
		/// </summary>
		internal class LicenseServerMonitor {
			internal static LicenseServerMonitor Instance;
			internal System.Threading.Timer Timer;
			private ulong licenseId;
			private byte[] payload;
			private int timeoutSeconds;
			private string serverUrl;
			private DateTime lastResponse;
			private Guid sessionId;
			private int interval;
			private CBc settings;
			/// <summary>
			/// Also used by NetworkLicenseSession. When jmX is set, the Bmz message is shown. If
			/// zmP is set as well, it may first schedule ExitTimer (when Yws is true, due after IwJ
			/// ms, period 30000 ms) and, on Windows, call f3S with the main window handle. zmP
			/// alone still leads to G3e(i3f(), 1), with errors ignored.
			/// </summary>
			internal static void HandleExpired(CBc licenseSettings) {
				if(licenseSettings.jmX) {
					string message = licenseSettings.Bmz;
					if(licenseSettings.zmP) {
						if(Yws) ExitTimer.Timer = new System.Threading.Timer(new System.Threading.TimerCallback(new ExitTimer().OnTimer), null, IwJ, 30000);
						try {
							if(System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) f3S(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
						} catch { }
					}
					ShowMessage(message);
				}
				if(licenseSettings.zmP) {
					try { G3e(i3f(), 1); } catch { }
				}
			}
			public LicenseServerMonitor(ulong id, byte[] data, Guid session, int timeout, string url, int checkInterval, CBc licenseSettings) {
				TBZ.SLV0fFIsptsZtjvFft17();
				licenseId = id;
				payload = data;
				sessionId = session;
				timeoutSeconds = timeout;
				serverUrl = url;
				interval = checkInterval;
				settings = licenseSettings;
				// Starting lastResponse at construction gives a full timeoutSeconds of grace
				// before the first reply is needed.
				lastResponse = DateTime.Now;
			}
			/// <summary>
			/// Change(-1, -1) disables further callbacks before Dispose; errors are ignored, and
			/// Instance is cleared even if Timer was already null.
			/// </summary>
			public void Stop() {
				if(Timer != null) {
					try {
						Timer.Change(-1, -1);
						Timer.Dispose();
						Timer = null;
					} catch {; }
				}
				Instance = null;
			}
			internal void OnTimer(object state) {
				// The timeout test comes before sending, so an expired session is handled without
				// another request. Example: with timeoutSeconds 60 and the last verified reply 61
				// s ago, this tick marks the license and returns.
				if((DateTime.Now - lastResponse).TotalSeconds > timeoutSeconds) {
					// The oem status is written through BOA when dON is true; otherwise through
					// EeN or xeq, depending on the storage location from Jea(). Any other location
					// gets no write.
					if(ne8.Reb.mpZ().dON == true) {
						ne8.Reb.mpZ().BOA = LeN.XeU.oem;
					} else {
						if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.HDD) ne8.Reb.mpZ().EeN(LeN.XeU.oem);
						if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.ExternalAssembly) ne8.Reb.mpZ().xeq(LeN.XeU.oem);
					}
					Stop();
					ne8.Reb.hOK();
					HandleExpired(settings);
					return;
				}
				try {
					// Request layout: byte 0 is 1, bytes 1–8 are licenseId (BitConverter byte
					// order), 9–16 the random nonce, 17–32 the session Guid and 33 onward the
					// payload. A 10-byte payload gives a 43-byte request.
					byte[] idBytes = BitConverter.GetBytes(licenseId);
					byte[] nonce = new byte[8];
					using(System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create()) {
						rng.GetBytes(nonce);
					}
					byte[] request = new byte[33 + payload.Length];
					request[0] = 1;
					Array.Copy(idBytes, 0, request, 1, 8);
					Array.Copy(nonce, 0, request, 9, 8);
					Array.Copy(sessionId.ToByteArray(), 0, request, 17, 16);
					Array.Copy(payload, 0, request, 33, payload.Length);
					// A fresh channel per tick; a failed post returns an empty array, which fails
					// the length check and leaves lastResponse unchanged.
					HttpLicenseChannel channel = new HttpLicenseChannel(serverUrl);
					byte[] response = channel.Send(request);
					if(response != null && response.Length >= 8) {
						byte[] decrypted = new byte[0];
						// The reply is decrypted in CBC mode with the algorithm from YBA.MbI(),
						// key PxX and IV exN. It counts only if it decrypts to exactly 8 bytes
						// that w3h matches against this tick's nonce, tying the reply to this
						// request.
						System.Security.Cryptography.SymmetricAlgorithm algorithm = YBA.MbI();
						algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
						System.Security.Cryptography.ICryptoTransform decryptor = algorithm.CreateDecryptor(PxX, exN);
						System.IO.MemoryStream output = new System.IO.MemoryStream();
						System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(output, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);
						cryptoStream.Write(response, 0, response.Length);
						cryptoStream.FlushFinalBlock();
						decrypted = output.ToArray();
						output.Close();
						cryptoStream.Close();
						// A decryption error such as bad padding throws and is swallowed below, so
						// that tick simply does not refresh lastResponse.
						if(decrypted != null && decrypted.Length == 8 && w3h(decrypted, nonce, 0, 0, 8)) {
							lastResponse = DateTime.Now;
						}
					}
				} catch { }
			}
			static LicenseServerMonitor() { TBZ.SLV0fFIsptsZtjvFft17(); }
		}
		/// <summary>
		/// Same heartbeat scheme over a uBH channel, with many sessions held in a static
		/// dictionary. The static helpers lock on that dictionary; Count and Add do not take the
		/// lock.
		/// </summary>
		internal class NetworkLicenseSession {
			private static System.Collections.Generic.Dictionary<string, NetworkLicenseSession> sessions;
			internal System.Threading.Timer Timer;
			private ulong licenseId;
			private byte[] payload;
			private int timeoutSeconds;
			private string serverAddress;
			private DateTime lastResponse;
			private Guid sessionId;
			private int interval;
			private uBH channel;
			private CBc settings;
			internal System.Net.NetworkCredential Credential;
			internal string Name;
			internal string Id;
			private bool closed;
			private static void HandleExpired(CBc licenseSettings) { LicenseServerMonitor.HandleExpired(licenseSettings); }
			/// <summary>
			/// Only stops the timers; the sessions stay in the dictionary and can still be checked
			/// through CheckAll or CheckOne.
			/// </summary>
			internal static void StopAll() {
				lock (sessions) {
					foreach (System.Collections.Generic.KeyValuePair<string, NetworkLicenseSession> entry in sessions) {
						entry.Value.StopTimer();
					}
				}
			}
			internal static void Stop(string key) {
				lock (sessions) {
					if(sessions.ContainsKey(key)) sessions[key].StopTimer();
				}
			}
			internal static int Count() {
				return sessions.Count;
			}
			/// <summary>
			/// Disconnects every session, then empties the dictionary; Close does the same for one
			/// key and ignores unknown keys.
			/// </summary>
			internal static void CloseAll() {
				lock (sessions) {
					foreach (System.Collections.Generic.KeyValuePair<string, NetworkLicenseSession> entry in sessions) {
						entry.Value.Disconnect();
					}
					sessions.Clear();
				}
			}
			internal static void Close(string key) {
				lock (sessions) {
					if(sessions.ContainsKey(key)) {
						sessions[key].Disconnect();
						sessions.Remove(key);
					}
				}
			}
			internal static void Clear() {
				lock (sessions) {
					sessions.Clear();
				}
			}
			/// <summary>
			/// Dictionary.Add throws on a duplicate key.
			/// </summary>
			internal static void Add(string key, NetworkLicenseSession session) {
				sessions.Add(key, session);
			}
			internal NetworkLicenseSession(ulong id, byte[] data, Guid session, int timeout, string address, int checkInterval, CBc licenseSettings, uBH licenseChannel) {
				TBZ.SLV0fFIsptsZtjvFft17();
				// Id is a new Guid string per session, passed to JOV when the session expires; it
				// is separate from the dictionary key.
				Id = Guid.NewGuid().ToString();
				licenseId = id;
				payload = data;
				sessionId = session;
				timeoutSeconds = timeout;
				serverAddress = address;
				interval = checkInterval;
				settings = licenseSettings;
				channel = licenseChannel;
				lastResponse = DateTime.Now;
			}
			public void StopTimer() {
				if(Timer != null) {
					try {
						Timer.Change(-1, -1);
						Timer.Dispose();
						Timer = null;
					} catch {; }
				}
			}
			internal void Disconnect() {
			}
			internal void Connect() {
			}
			/// <summary>
			/// Checks run while the dictionary lock is held, so a slow channel call delays the
			/// other locked static methods.
			/// </summary>
			internal static void CheckAll(object state) {
				lock (sessions) {
					foreach (System.Collections.Generic.KeyValuePair<string, NetworkLicenseSession> entry in sessions) {
						entry.Value.Check(state);
					}
				}
			}
			internal static void CheckOne(object state, string key) {
				lock (sessions) {
					if(sessions.ContainsKey(key)) sessions[key].Check(state);
				}
			}
			internal void Check(object state) {
				// When channel is null, Connect runs first; Connect has no body here, so the
				// channel stays null and only the timeout test below runs.
				if(closed == true) return;
				if(channel == null) Connect();
				if(channel != null) {
					try {
						byte[] idBytes = BitConverter.GetBytes(licenseId);
						byte[] nonce = new byte[8];
						using(System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create()) {
							rng.GetBytes(nonce);
						}
						byte[] request = new byte[33 + payload.Length];
						// A boxed true selects request type byte 2; false, null or any non-bool
						// state selects 1. The rest matches LicenseServerMonitor's 33-byte header
						// plus payload.
						if(state is bool && (bool)state == true) {
							request[0] = 2;
						} else {
							request[0] = 1;
						}
						Array.Copy(idBytes, 0, request, 1, 8);
						Array.Copy(nonce, 0, request, 9, 8);
						Array.Copy(sessionId.ToByteArray(), 0, request, 17, 16);
						Array.Copy(payload, 0, request, 33, payload.Length);
						int requestType = 13;
						byte[] response = channel.fwm(request, requestType);
						if(response != null && response.Length >= 8) {
							byte[] data = response;
							// The reply is parsed only if CBc.jPq accepts it: an Int32 length,
							// that many header bytes, then the rest as body. Example: a 100-byte
							// reply with length 20 gives a 20-byte header and a 100 - 4 - 20 =
							// 76-byte body.
							if(CBc.jPq(data)) {
								System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
								System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
								stream.Position = 0;
								byte[] header = reader.ReadBytes(reader.ReadInt32());
								byte[] body = reader.ReadBytes((int)(stream.Length - 4 - header.Length));
								reader.Close();
								// The body must start with this tick's nonce, and its bytes from
								// offset 8 must match the 16 session Guid bytes.
								if(w3h(nonce, body, 0, 0, 8) == true && w3h(sessionId.ToByteArray(), body, 0, 8, 16) == true) {
									lastResponse = DateTime.Now;
								}
							}
						}
					} catch {
						// Disconnect and Connect each run in their own try, so a failure in one
						// does not skip the other.
						try {
							Disconnect();
						} catch { }
						try {
							Connect();
						} catch { }
					}
				}
				// Unlike LicenseServerMonitor, the timeout is tested after the request, so a reply
				// received this tick can still keep the session alive.
				if((DateTime.Now - lastResponse).TotalSeconds > timeoutSeconds) {
					if(ne8.Reb.mpZ().dON == true) {
						ne8.Reb.mpZ().BOA = LeN.XeU.oem;
					} else {
						if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.HDD) ne8.Reb.mpZ().EeN(LeN.XeU.oem);
						if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.ExternalAssembly) ne8.Reb.mpZ().xeq(LeN.XeU.oem);
					}
					StopTimer();
					ne8.Reb.JOV(Id);
					ne8.Reb.hOK();
					HandleExpired(settings);
					return;
				}
			}
			static NetworkLicenseSession() {
				TBZ.SLV0fFIsptsZtjvFft17();
				sessions = new System.Collections.Generic.Dictionary<string, NetworkLicenseSession>();
			}
		}
		/// <summary>
		/// Fields read by the checks: when settings.Jmw is set, action starts once Count reaches
		/// Threshold; otherwise any Count above zero triggers it.
		/// </summary>
		private class ViolationCounter {
			internal int Threshold;
			internal int Count;
			public ViolationCounter() { TBZ.SLV0fFIsptsZtjvFft17(); }
		}
		/// <summary>
		/// OnTimer disposes its own timer first, so each scheduling acts once.
		/// </summary>
		private class LockTimer {
			internal static LockTimer Instance;
			internal System.Threading.Timer Timer;
			internal ViolationCounter Counter;
			private bool counted;
			private CBc settings;
			private System.Reflection.Assembly assembly;
			public LockTimer(CBc licenseSettings, System.Reflection.Assembly licensedAssembly) {
				TBZ.SLV0fFIsptsZtjvFft17();
				assembly = licensedAssembly;
				settings = licenseSettings;
			}
			public void Stop() {
				if(Timer != null) Timer.Dispose();
				Instance = null;
			}
			internal void OnTimer(object state) {
				try {
					Timer.Dispose();
				} catch { }
				// The counted flag makes each instance increment its Counter at most once.
				// Example: with Jmw set and Threshold 3, the counter it holds must reach 3 before
				// action is taken.
				if(counted == false) {
					Counter.Count++;
					counted = true;
				}
				try {
					if(settings.Jmw && Counter.Threshold <= Counter.Count || !settings.Jmw && Counter.Count > 0) {
						// tm1 chooses ecc or htm as the status passed to Oef; the status returned
						// by iee() is then written to the storage location reported by Jea().
						if(settings != null && settings.tm1 == true) {
							ne8.Reb.mpZ().Oef(LeN.XeU.ecc);
						} else {
							ne8.Reb.mpZ().Oef(LeN.XeU.htm);
						}
						if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.HDD) ne8.Reb.mpZ().EeN(ne8.Reb.mpZ().iee());
						if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.ExternalAssembly) ne8.Reb.mpZ().xeq(ne8.Reb.mpZ().iee());
						// rme controls whether the WmK message is shown; the zmP steps mirror
						// LicenseServerMonitor.HandleExpired.
						if(settings.rme) {
							if(settings.zmP == true) {
								if(Yws) ExitTimer.Timer = new System.Threading.Timer(new System.Threading.TimerCallback(new ExitTimer().OnTimer), null, IwJ, 30000);
								try {
									if(System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) f3S(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
								} catch { }
							}
							ShowMessage(settings.WmK);
						}
						if(settings.zmP == true) {
							try { G3e(i3f(), 1); } catch { }
						}
					}
				} catch { }
			}
			static LockTimer() { TBZ.SLV0fFIsptsZtjvFft17(); }
		}
		/// <summary>
		/// The callback disposes the static timer before calling G3e, so after the first tick no
		/// more callbacks are scheduled despite the 30000 ms period.
		/// </summary>
		private class ExitTimer {
			internal static System.Threading.Timer Timer;
			public ExitTimer() { TBZ.SLV0fFIsptsZtjvFft17(); }
			internal void OnTimer(object state) {
				Timer.Dispose();
				try { G3e(i3f(), 1); } catch { }
			}
		}
		private class ExpirationDateTimer {
			internal static ExpirationDateTimer Instance;
			internal System.Threading.Timer Timer;
			internal ViolationCounter Counter;
			private bool counted;
			private CBc settings;
			private iBq licenseState;
			private Type stateType;
			private byte[] keyData;
			private byte[] ivData;
			public ExpirationDateTimer(CBc licenseSettings, iBq state, Type type, byte[] key, byte[] iv) {
				TBZ.SLV0fFIsptsZtjvFft17();
				keyData = new byte[0];
				ivData = new byte[0];
				settings = licenseSettings;
				licenseState = state;
				stateType = type;
				keyData = key;
				ivData = iv;
			}
			public void Stop() {
				if(Timer != null) Timer.Dispose();
				Instance = null;
			}
			internal void OnTimer(object state) {
				lock (Rxr) {
					// fPb is moved forward to now and saved only when the clock is at or past it.
					// Setting the clock back leaves fPb in place, so fPb never decreases.
					if(DateTime.Compare(DateTime.Now, licenseState.fPb) >= 0) {
						licenseState.fPb = DateTime.Now;
						g3x(ref licenseState, stateType, true, null);
					}
					// Expiry is judged by fPb, not the current clock. Example: if kmG is June 1,
					// fPb is June 2 and the clock is reset to May 30, fPb is still past kmG, so
					// the license stays expired.
					if(licenseState.fPb >= settings.kmG) {
						if(counted == false) {
							Counter.Count++;
							counted = true;
						}
						if(settings.Jmw && Counter.Threshold <= Counter.Count || !settings.Jmw && Counter.Count > 0) {
							try {
								if(settings != null && settings.tm1 == true) {
									ne8.Reb.mpZ().Oef(LeN.XeU.ecc);
								} else {
									ne8.Reb.mpZ().Oef(LeN.XeU.htm);
								}
								if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.HDD) ne8.Reb.mpZ().EeN(ne8.Reb.mpZ().iee());
								if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.ExternalAssembly) ne8.Reb.mpZ().xeq(ne8.Reb.mpZ().iee());
								Timer.Dispose();
								// fmL controls the message. The bma text has its placeholders
								// replaced by kmG and the current time.
								if(settings.fmL) {
									string message = settings.bma;
									message = message.Replace(EBv.IPQ, settings.kmG.ToString());
									message = message.Replace(EBv.xPs, DateTime.Now.ToString());
									if(settings.zmP == true) {
										if(Yws) ExitTimer.Timer = new System.Threading.Timer(new System.Threading.TimerCallback(new ExitTimer().OnTimer), null, IwJ, 30000);
										try {
											if(System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) f3S(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
										} catch { }
									}
									ShowMessage(message);
								}
								if(settings.zmP == true) {
									try { G3e(i3f(), 1); } catch { }
								}
								// Returns after acting; any exception in these steps is swallowed,
								// leaving the lock with no further action this tick.
								return;
							} catch {; }
						}
					}
				}
			}
			static ExpirationDateTimer() { TBZ.SLV0fFIsptsZtjvFft17(); }
		}
		private class TrialDaysTimer {
			internal static TrialDaysTimer Instance;
			internal System.Threading.Timer Timer;
			private CBc settings;
			private iBq licenseState;
			internal ViolationCounter Counter;
			private bool counted;
			private Type stateType;
			private byte[] keyData;
			private byte[] ivData;
			public TrialDaysTimer(CBc licenseSettings, iBq state, Type type, byte[] key, byte[] iv) {
				TBZ.SLV0fFIsptsZtjvFft17();
				keyData = new byte[0];
				ivData = new byte[0];
				settings = licenseSettings;
				licenseState = state;
				stateType = type;
				keyData = key;
				ivData = iv;
			}
			public void Stop() {
				if(Timer != null) Timer.Dispose();
				Instance = null;
			}
			internal void OnTimer(object state) {
				lock (Rxr) {
					// vPW is the day count and OP3 the last recorded date. The test holds whenever
					// at least one whole day separates now and OP3 in either direction. Days are
					// added only when now is later; if the clock went back, OP3 is simply reset.
					// Example: OP3 three days ago at midnight and now afternoon gives Days = 3, so
					// vPW grows by 3.
					if(licenseState.vPW != licenseState.vPW + Math.Abs(DateTime.Now.Subtract(licenseState.OP3).Days)) {
						if(DateTime.Now.CompareTo(licenseState.OP3) > 0) {
							licenseState.vPW += Math.Abs(DateTime.Now.Subtract(licenseState.OP3).Days);
						}
						// OP3 is stored at midnight, so the next count measures whole days from
						// the start of today.
						DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
						licenseState.OP3 = today;
						ne8.Reb.mpZ().tfD(licenseState.vPW);
						g3x(ref licenseState, stateType, true, null);
					}
					// Strictly greater: with tmC 30, day 30 is still allowed and day 31 triggers.
					if(licenseState.vPW > settings.tmC) {
						if(counted == false) {
							Counter.Count++;
							counted = true;
						}
						if(settings.Jmw && Counter.Threshold <= Counter.Count || !settings.Jmw && Counter.Count > 0) {
							try {
								if(settings != null && settings.tm1 == true) {
									ne8.Reb.mpZ().Oef(LeN.XeU.ecc);
								} else {
									ne8.Reb.mpZ().Oef(LeN.XeU.htm);
								}
								if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.HDD) ne8.Reb.mpZ().EeN(ne8.Reb.mpZ().iee());
								if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.ExternalAssembly) ne8.Reb.mpZ().xeq(ne8.Reb.mpZ().iee());
								Timer.Dispose();
								if(settings.amS) {
									// remaining is clamped at zero; with tmC 30 and vPW 32 it
									// shows 0 rather than -2.
									int remaining = settings.tmC - licenseState.vPW;
									if(remaining < 0) remaining = 0;
									string message = settings.XmA;
									message = message.Replace(EBv.KWz, licenseState.vPW.ToString());
									message = message.Replace(EBv.bPk, settings.tmC.ToString());
									message = message.Replace(EBv.yP7, remaining.ToString());
									if(settings.zmP) {
										if(Yws) ExitTimer.Timer = new System.Threading.Timer(new System.Threading.TimerCallback(new ExitTimer().OnTimer), null, IwJ, 30000);
										try {
											if(System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) f3S(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
										} catch { }
									}
									ShowMessage(message);
								}
								if(settings.zmP) {
									try { G3e(i3f(), 1); } catch { }
								}
								return;
							} catch {; }
						}
					}
				}
			}
			static TrialDaysTimer() { TBZ.SLV0fFIsptsZtjvFft17(); }
		}
		private class UsageCountTimer {
			internal static UsageCountTimer Instance;
			internal System.Threading.Timer Timer;
			private CBc settings;
			private iBq licenseState;
			internal ViolationCounter Counter;
			private bool counted;
			private Type stateType;
			private byte[] keyData;
			private byte[] ivData;
			public void Stop() {
				if(Timer != null) Timer.Dispose();
				Instance = null;
			}
			public UsageCountTimer(CBc licenseSettings, iBq state, Type type, byte[] key, byte[] iv) {
				TBZ.SLV0fFIsptsZtjvFft17();
				keyData = new byte[0];
				ivData = new byte[0];
				settings = licenseSettings;
				licenseState = state;
				stateType = type;
				keyData = key;
				ivData = iv;
			}
			internal void OnTimer(object state) {
				lock (Rxr) {
					// Each tick counts one use, stored through ffb and g3x before the limit test.
					// The limit is reached at VPo >= Om6, so with Om6 5 the fifth tick triggers.
					licenseState.VPo++;
					ne8.Reb.mpZ().ffb(licenseState.VPo);
					g3x(ref licenseState, stateType, true, null);
					if(licenseState.VPo >= settings.Om6) {
						if(counted == false) {
							Counter.Count++;
							counted = true;
						}
						if(settings.Jmw && Counter.Threshold <= Counter.Count || !settings.Jmw && Counter.Count > 0) {
							if(settings != null && settings.tm1 == true) {
								ne8.Reb.mpZ().Oef(LeN.XeU.ecc);
							} else {
								ne8.Reb.mpZ().Oef(LeN.XeU.htm);
							}
							if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.HDD) ne8.Reb.mpZ().EeN(ne8.Reb.mpZ().iee());
							if(ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.ExternalAssembly) ne8.Reb.mpZ().xeq(ne8.Reb.mpZ().iee());
							// Unlike the date and trial timers, these steps have no surrounding
							// try inside the lock, so an exception here leaves OnTimer.
							Timer.Dispose();
							if(settings.tmp) {
								int remaining = settings.Om6 - licenseState.VPo;
								if(remaining < 0) remaining = 0;
								string message = settings.dmV;
								message = message.Replace(EBv.FPM, licenseState.VPo.ToString());
								message = message.Replace(EBv.jP2, settings.Om6.ToString());
								message = message.Replace(EBv.FP9, remaining.ToString());
								if(settings.zmP) {
									if(Yws) ExitTimer.Timer = new System.Threading.Timer(new System.Threading.TimerCallback(new ExitTimer().OnTimer), null, IwJ, 30000);
									try {
										if(System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) f3S(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
									} catch { }
								}
								ShowMessage(message);
							}
							if(settings.zmP) {
								try { G3e(i3f(), 1); return; } catch {; }
							}
						}
					}
				}
			}
			static UsageCountTimer() { TBZ.SLV0fFIsptsZtjvFft17(); }
		}
		/// <summary>
		/// The attribute names jBN as the provider. Validate calls
		/// LicenseManager.Validate(typeof(jBN)), which throws LicenseException when no valid
		/// license is granted.
		/// </summary>
		[LicenseProvider(typeof(TALNOZO.jBN))]
		private class ILLicenseModule {
			private void Validate() {
				LicenseManager.Validate(typeof(jBN));
			}
			public ILLicenseModule() { TBZ.SLV0fFIsptsZtjvFft17(); }
		}
		/// <summary>
		/// A License that returns the key it was built with; Dispose does nothing.
		/// </summary>
		private class iei : License {
			private object owner;
			private string key;
			public iei(object licenseOwner, string licenseKey) {
				TBZ.SLV0fFIsptsZtjvFft17();
				owner = licenseOwner;
				key = licenseKey;
			}
			public override string LicenseKey {
				get { return key; }
			}
			public override void Dispose() {
			}
		}
		internal partial class teT : System.Security.Cryptography.RSA {
			internal static byte[] Buffer;
			private const int BlockTypePrivate = 1;
			private const int BlockTypePublic = 2;
			internal int keySizeBytes;
			internal feL Modulus;
			internal feL Exponent;
			internal feL P;
			internal feL Q;
			internal feL DP;
			internal feL DQ;
			internal feL InverseQ;
			internal feL D;
			/// <summary>
			/// The default is 256 bytes (a 2048-bit modulus); the other constructor divides bits by
			/// 8, so 1024 gives 128.
			/// </summary>
			public teT() { TBZ.SLV0fFIsptsZtjvFft17(); keySizeBytes = 256; }
			public teT(int keySizeBits) { TBZ.SLV0fFIsptsZtjvFft17(); keySizeBytes = keySizeBits / 8; }
			/// <summary>
			/// Clears all parts, then walks the XML with DTDs prohibited. Each known element name
			/// is read into its field by vH3. Unknown elements have their text skipped, end tags
			/// are consumed, and the method returns at the end of input. Any other node kind throws
			/// ArgumentException.
			/// </summary>
			public override void FromXmlString(string xml) {
				System.IO.TextReader textReader = new System.IO.StringReader(xml);
				System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(textReader);
				reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
				this.Modulus = this.Exponent = this.P = this.Q = this.DP = this.DQ = this.InverseQ = this.D = null;
				while (true) {
					System.Xml.XmlNodeType nodeType = reader.MoveToContent();
					switch (nodeType) {
							case System.Xml.XmlNodeType.None:
								return;
							case System.Xml.XmlNodeType.Element:
								string name = reader.Name;
								if(vH3(reader, name, YBA.lby(55924), ref Modulus)) continue;
								if(vH3(reader, name, YBA.lby(55942), ref Exponent)) continue;
								if(vH3(reader, name, YBA.lby(6464), ref P)) continue;
								if(vH3(reader, name, YBA.lby(6476), ref Q)) continue;
								if(vH3(reader, name, YBA.lby(55962), ref DP)) continue;
								if(vH3(reader, name, YBA.lby(55970), ref DQ)) continue;
								if(vH3(reader, name, YBA.lby(55978), ref InverseQ)) continue;
								if(vH3(reader, name, YBA.lby(6332), ref D)) continue;
								reader.ReadString();
								break;
							case System.Xml.XmlNodeType.EndElement:
								reader.ReadEndElement();
								break;
							default:
								throw new System.ArgumentException();
					}
				}
			}
			/// <summary>
			/// Modulus and Exponent are wrapped unconditionally; each private part is set only when
			/// present, otherwise null.
			/// </summary>
			public override void ImportParameters(System.Security.Cryptography.RSAParameters parameters) {
				this.Modulus = new feL(parameters.Modulus);
				this.Exponent = new feL(parameters.Exponent);
				this.P = parameters.P != null ? new feL(parameters.P) : null;
				this.Q = parameters.Q != null ? new feL(parameters.Q) : null;
				this.DP = parameters.DP != null ? new feL(parameters.DP) : null;
				this.DQ = parameters.DQ != null ? new feL(parameters.DQ) : null;
				this.InverseQ = parameters.InverseQ != null ? new feL(parameters.InverseQ) : null;
				this.D = parameters.D != null ? new feL(parameters.D) : null;
			}
			/// <summary>
			/// Private parts are copied only when includePrivateParameters is true.
			/// </summary>
			public override System.Security.Cryptography.RSAParameters ExportParameters(bool includePrivateParameters) {
				System.Security.Cryptography.RSAParameters parameters = new System.Security.Cryptography.RSAParameters();
				parameters.Modulus = this.Modulus.zH8();
				parameters.Exponent = this.Exponent.zH8();
				if(includePrivateParameters) {
					parameters.P = this.P.zH8();
					parameters.Q = this.Q.zH8();
					parameters.DP = this.DP.zH8();
					parameters.DQ = this.DQ.zH8();
					parameters.InverseQ = this.InverseQ.zH8();
					parameters.D = this.D.zH8();
				}
				return parameters;
			}
			/// <summary>
			/// Input must be exactly keySizeBytes long and numerically below Modulus. It computes
			/// value^Exponent mod Modulus through tHE, then passes the bytes and keySizeBytes to
			/// vHb.
			/// </summary>
			public byte[] EncryptRaw(byte[] data) {
				if(data.Length != this.keySizeBytes) {
					throw new System.ArgumentException(YBA.lby(55998));
				}
				if(ReferenceEquals(this.Modulus, null)) {
					throw new System.ArgumentException(YBA.lby(56070));
				}
				feL value = new feL(data);
				if(value >= this.Modulus) {
					throw new System.ArgumentException(YBA.lby(56096));
				}
				byte[] result = value.tHE(this.Exponent, this.Modulus).zH8();
				return vHb(result, this.keySizeBytes);
			}
			/// <summary>
			/// Same checks as EncryptRaw but requires D and raises to D; the Modulus comparison
			/// expects Modulus to be set too.
			/// </summary>
			public byte[] DecryptRaw(byte[] data) {
				if(data.Length != this.keySizeBytes) {
					throw new System.ArgumentException(YBA.lby(55998));
				}
				if(ReferenceEquals(this.D, null)) {
					throw new System.ArgumentException(YBA.lby(56142));
				}
				feL value = new feL(data);
				if(value >= this.Modulus) {
					throw new System.ArgumentException(YBA.lby(56096));
				}
				byte[] result = value.tHE(this.D, this.Modulus).zH8();
				return vHb(result, this.keySizeBytes);
			}
		}
	}
} //End Of Namespace
