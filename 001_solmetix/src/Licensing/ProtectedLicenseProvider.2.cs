/*
 * Enforces license lifetime limits from timer callbacks. Heartbeat watchers send a packet holding
 * a random nonce to a server and refresh their last-seen time when the reply proves it carries
 * that nonce. Checkers count trials, a limit date and days of use against a policy. When a limit
 * is passed, each path reports an expiry action to the LicenseCoordinator.LicenseService object
 * returned by GPe and stops its own timer. The heartbeat paths then run the
 * ExpiryWatchdog.pJoPMZEW7a routine, while the checkers may disable the main window, show a
 * message and terminate the process. HeartbeatClient keeps a static registry keyed by session id,
 * and its static methods lock that registry; the date and usage checkers lock
 * ProtectedLicenseProvider.SyncRoot around reading, updating and passing on their record.
 */
namespace Licensing
{
	internal partial class ProtectedLicenseProvider : System.ComponentModel.LicenseProvider
	{
		internal partial class ExpiryWatchdog
		{
			/// <summary>
			/// lastBeat starts at construction, so a watchdog that never gets a valid reply expires
			/// timeoutSeconds after it was created.
			/// </summary>
			public ExpiryWatchdog(ulong productId, byte[] payload, System.Guid installId, int timeoutSeconds, string serverUrl, int retryLimit, ProtectedLicenseProvider.LicenseState policy)
			{
				this.productId = productId;
				this.payload = payload;
				this.installId = installId;
				this.timeoutSeconds = timeoutSeconds;
				this.serverUrl = serverUrl;
				this.retryLimit = retryLimit;
				this.policy = policy;
				this.lastBeat = System.DateTime.Now;
			}

			public void Stop()
			{
				// Change(-1, -1) disables the timer before Dispose so no further callbacks are
				// queued. Exceptions here are ignored, and Current is cleared even when no timer
				// was set.
				if (this.HeartbeatTimer != null)
				{
					try
					{
						this.HeartbeatTimer.Change(-1, -1);
						this.HeartbeatTimer.Dispose();
						this.HeartbeatTimer = null;
					}
					catch
					{
					}
				}
				ProtectedLicenseProvider.ExpiryWatchdog.Current = null;
			}

			/// <summary>
			/// The timeout is tested before a new packet is sent, so a reply received during this
			/// call only counts from the next tick. Example: with timeoutSeconds 60 and the last
			/// valid reply 61 seconds ago, the expiry path runs and no packet goes out.
			/// </summary>
			internal void CheckHeartbeat(object timerState)
			{
				if ((System.DateTime.Now - this.lastBeat).TotalSeconds > (double)this.timeoutSeconds)
				{
					// When zPU is set the action is only stored in uPL; otherwise it is dispatched
					// through jtU or Mt6 depending on the host kind reported by xtp.
					if (LicenseCoordinator.LicenseService.GPe().zPU)
					{
						LicenseCoordinator.LicenseService.GPe().uPL = ExpiryCodes.ExpiryAction.qUY;
					}
					else
					{
						if (LicenseCoordinator.LicenseService.GPe().xtp() == HostKinds.HostKind.HDD)
						{
							LicenseCoordinator.LicenseService.GPe().jtU(ExpiryCodes.ExpiryAction.qUY);
						}
						if (LicenseCoordinator.LicenseService.GPe().xtp() == HostKinds.HostKind.ExternalAssembly)
						{
							LicenseCoordinator.LicenseService.GPe().Mt6(ExpiryCodes.ExpiryAction.qUY);
						}
					}
					// The timer is stopped before NPZ and the expiry routine so the callback
					// cannot fire again while expiry is handled; the return keeps any packet from
					// being sent afterwards.
					this.Stop();
					LicenseCoordinator.LicenseService.NPZ();
					ProtectedLicenseProvider.ExpiryWatchdog.pJoPMZEW7a(this.policy);
					return;
				}
				try
				{
					// Packet layout: byte 0 is the type 1, bytes 1 to 8 the product id in
					// BitConverter byte order, 9 to 16 a fresh random nonce, 17 to 32 the install
					// Guid, then the payload. A 20-byte payload gives a 53-byte packet.
					byte[] array = System.BitConverter.GetBytes(this.productId);
					System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
					byte[] array2 = new byte[8];
					random.GetBytes(array2);
					byte[] array3 = new byte[33 + this.payload.Length];
					array3[0] = 1;
					System.Array.Copy(array, 0, array3, 1, 8);
					System.Array.Copy(array2, 0, array3, 9, 8);
					System.Array.Copy(this.installId.ToByteArray(), 0, array3, 17, 16);
					System.Array.Copy(this.payload, 0, array3, 33, this.payload.Length);
					ProtectedLicenseProvider.kliitjFivZVesxBo6S client = new ProtectedLicenseProvider.kliitjFivZVesxBo6S(this.serverUrl);
					byte[] array4 = client.xHdAJXpf8x(array3);
					// A null reply or one shorter than 8 bytes is ignored and lastBeat stays as it
					// was.
					if (array4 != null && array4.Length >= 8)
					{
						byte[] array5 = new byte[0];
						using (System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = Hashing.ResourceStrings.JmiqohnqH())
						{
							symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
							// The reply is decrypted in CBC mode with EncodedKeyA passed as the
							// key and EncodedKeyB as the IV, the parameter order of
							// CreateDecryptor.
							System.Security.Cryptography.ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(ProtectedLicenseProvider.EncodedKeyA, ProtectedLicenseProvider.EncodedKeyB);
							using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
							{
								using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write))
								{
									cryptoStream.Write(array4, 0, array4.Length);
									// FlushFinalBlock completes the last block; a reply that does
									// not decrypt throws here and falls into the empty catch,
									// leaving lastBeat unchanged.
									cryptoStream.FlushFinalBlock();
									array5 = memoryStream.ToArray();
									memoryStream.Close();
									cryptoStream.Close();
								}
							}
						}
						// Only a plaintext of exactly 8 bytes that bG5 matches against the nonce
						// sent in this call refreshes lastBeat, so a replayed older reply does not
						// count.
						if (array5 != null && array5.Length == 8 && ProtectedLicenseProvider.bG5(array5, array2, 0, 0, 8))
						{
							this.lastBeat = System.DateTime.Now;
						}
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// WCF variant of the heartbeat. It sends the same packet layout over an IHeartbeatService
		/// channel, reads the reply without decryption, and checks both the nonce and the install
		/// id in it.
		/// </summary>
		internal class HeartbeatClient
		{
			/// <summary>
			/// Registry of live clients keyed by SessionId, created by the static constructor.
			/// Every static method except SessionCount and RegisterSession locks this dictionary.
			/// </summary>
			private static System.Collections.Generic.Dictionary<string, ProtectedLicenseProvider.HeartbeatClient> clients;

			/// <summary>
			/// Set to null by StopTimer once disposed.
			/// </summary>
			internal System.Threading.Timer PulseTimer;

			private ulong productId;

			private byte[] sharedKey;

			private int timeoutSeconds;

			private string displayName;

			private System.DateTime lastSeen;

			private System.Guid installId;

			private int retryLimit;

			private IHeartbeatService channel;

			private ProtectedLicenseProvider.LicenseState policy;

			private System.ServiceModel.ChannelFactory<IHeartbeatService> channelFactory;

			/// <summary>
			/// Binding, Credentials and EndpointUrl are used by Reconnect only when the existing
			/// channelFactory fails to create a channel.
			/// </summary>
			internal System.ServiceModel.NetTcpBinding Binding;

			internal System.Net.NetworkCredential Credentials;

			internal string EndpointUrl;

			/// <summary>
			/// A new Guid string per instance; passed to vPj when this client expires.
			/// </summary>
			internal string SessionId;

			/// <summary>
			/// True while Reconnect runs; SendHeartbeat returns at once during that time instead of
			/// starting a second connect.
			/// </summary>
			private bool isConnecting;

			private static void ExecuteExpiry(ProtectedLicenseProvider.LicenseState policy)
			{
				ProtectedLicenseProvider.ExpiryWatchdog.pJoPMZEW7a(policy);
			}

			/// <summary>
			/// Only timers stop; channels stay open and entries stay registered. CloseAll closes
			/// the channels and empties the registry.
			/// </summary>
			internal static void StopAll()
			{
				object obj;
				bool flag = false;
				System.Threading.Monitor.Enter(obj = ProtectedLicenseProvider.HeartbeatClient.clients, ref flag);
				try
				{
					foreach (System.Collections.Generic.KeyValuePair<string, ProtectedLicenseProvider.HeartbeatClient> current in ProtectedLicenseProvider.HeartbeatClient.clients)
					{
						current.Value.StopTimer();
					}
				}
				finally
				{
					if (flag)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}

			/// <summary>
			/// An unknown session id is ignored.
			/// </summary>
			internal static void StopSession(string sessionId)
			{
				object obj;
				bool flag = false;
				System.Threading.Monitor.Enter(obj = ProtectedLicenseProvider.HeartbeatClient.clients, ref flag);
				try
				{
					if (ProtectedLicenseProvider.HeartbeatClient.clients.ContainsKey(sessionId))
					{
						ProtectedLicenseProvider.HeartbeatClient.clients[sessionId].StopTimer();
					}
				}
				finally
				{
					if (flag)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}

			internal static int SessionCount()
			{
				return ProtectedLicenseProvider.HeartbeatClient.clients.Count;
			}

			/// <summary>
			/// Every channel is closed before the registry is cleared, all under one lock.
			/// </summary>
			internal static void CloseAll()
			{
				object obj;
				bool flag = false;
				System.Threading.Monitor.Enter(obj = ProtectedLicenseProvider.HeartbeatClient.clients, ref flag);
				try
				{
					foreach (System.Collections.Generic.KeyValuePair<string, ProtectedLicenseProvider.HeartbeatClient> current in ProtectedLicenseProvider.HeartbeatClient.clients)
					{
						current.Value.CloseChannel();
					}
					ProtectedLicenseProvider.HeartbeatClient.clients.Clear();
				}
				finally
				{
					if (flag)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}

			/// <summary>
			/// Closes the channel first, then removes the entry; an unknown id does nothing.
			/// </summary>
			internal static void CloseSession(string sessionId)
			{
				object obj;
				bool flag = false;
				System.Threading.Monitor.Enter(obj = ProtectedLicenseProvider.HeartbeatClient.clients, ref flag);
				try
				{
					if (ProtectedLicenseProvider.HeartbeatClient.clients.ContainsKey(sessionId))
					{
						ProtectedLicenseProvider.HeartbeatClient.clients[sessionId].CloseChannel();
						ProtectedLicenseProvider.HeartbeatClient.clients.Remove(sessionId);
					}
				}
				finally
				{
					if (flag)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}

			/// <summary>
			/// Drops every entry without stopping timers or closing channels; CloseAll does both of
			/// those as well.
			/// </summary>
			internal static void ClearAll()
			{
				object obj;
				bool flag = false;
				System.Threading.Monitor.Enter(obj = ProtectedLicenseProvider.HeartbeatClient.clients, ref flag);
				try
				{
					ProtectedLicenseProvider.HeartbeatClient.clients.Clear();
				}
				finally
				{
					if (flag)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}

			/// <summary>
			/// Dictionary.Add throws ArgumentException when the session id is already registered.
			/// </summary>
			internal static void RegisterSession(string sessionId, ProtectedLicenseProvider.HeartbeatClient client)
			{
				ProtectedLicenseProvider.HeartbeatClient.clients.Add(sessionId, client);
			}

			/// <summary>
			/// lastSeen starts at construction, so the timeout counts from here until the first
			/// valid reply.
			/// </summary>
			public HeartbeatClient(ulong productId, byte[] sharedKey, System.Guid installId, int timeoutSeconds, string displayName, int retryLimit, ProtectedLicenseProvider.LicenseState policy, IHeartbeatService channel, System.ServiceModel.ChannelFactory<IHeartbeatService> channelFactory)
			{
				this.SessionId = System.Guid.NewGuid().ToString();
				this.productId = productId;
				this.sharedKey = sharedKey;
				this.installId = installId;
				this.timeoutSeconds = timeoutSeconds;
				this.displayName = displayName;
				this.retryLimit = retryLimit;
				this.policy = policy;
				this.channel = channel;
				this.lastSeen = System.DateTime.Now;
				this.channelFactory = channelFactory;
			}

			/// <summary>
			/// Same disable-then-dispose sequence as ExpiryWatchdog.Stop, but no static field is
			/// touched and the registry entry remains.
			/// </summary>
			public void StopTimer()
			{
				if (this.PulseTimer != null)
				{
					try
					{
						this.PulseTimer.Change(-1, -1);
						this.PulseTimer.Dispose();
						this.PulseTimer = null;
					}
					catch
					{
					}
				}
			}

			/// <summary>
			/// Closes the channel gracefully unless it is Faulted, in which case it is aborted; if
			/// Close throws, it is aborted instead. channel is null in every case afterwards, so
			/// the next SendHeartbeat reconnects.
			/// </summary>
			internal void CloseChannel()
			{
				System.ServiceModel.Channels.IChannel iChannel = null;
				try
				{
					try
					{
						if (this.channel != null)
						{
							iChannel = (System.ServiceModel.Channels.IChannel)this.channel;
							if (iChannel.State != System.ServiceModel.CommunicationState.Faulted)
							{
								iChannel.Close();
							}
							else
							{
								iChannel.Abort();
							}
						}
					}
					catch
					{
						if (iChannel != null)
						{
							iChannel.Abort();
						}
					}
					finally
					{
						this.channel = null;
					}
				}
				catch
				{
				}
				finally
				{
					this.channel = null;
				}
			}

			/// <summary>
			/// Tries the current factory first. If that throws, it builds a new factory from
			/// Binding and EndpointUrl, applies Credentials as the Windows client credential when
			/// set, and keeps that factory for later calls. If both attempts fail, channel keeps
			/// its previous value.
			/// </summary>
			internal void Reconnect()
			{
				this.isConnecting = true;
				try
				{
					this.channel = this.channelFactory.CreateChannel();
				}
				catch
				{
					try
					{
						System.ServiceModel.ChannelFactory<IHeartbeatService> factory = new System.ServiceModel.ChannelFactory<IHeartbeatService>(this.Binding, new System.ServiceModel.EndpointAddress(new System.Uri(this.EndpointUrl), new System.ServiceModel.Channels.AddressHeader[0]));
						if (this.Credentials != null)
						{
							factory.Credentials.Windows.ClientCredential = this.Credentials;
						}
						this.channelFactory = factory;
						this.channel = this.channelFactory.CreateChannel();
					}
					catch
					{
					}
				}
				// Every exception inside is caught, so this reset is always reached.
				this.isConnecting = false;
			}

			/// <summary>
			/// Each send, including any reconnect it triggers, runs while the registry is locked,
			/// so the other static methods wait until all sends finish.
			/// </summary>
			internal static void NotifyAll(object signal)
			{
				object obj;
				bool flag = false;
				System.Threading.Monitor.Enter(obj = ProtectedLicenseProvider.HeartbeatClient.clients, ref flag);
				try
				{
					foreach (System.Collections.Generic.KeyValuePair<string, ProtectedLicenseProvider.HeartbeatClient> current in ProtectedLicenseProvider.HeartbeatClient.clients)
					{
						current.Value.SendHeartbeat(signal);
					}
				}
				finally
				{
					if (flag)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}

			internal static void NotifySession(object signal, string sessionId)
			{
				object obj;
				bool flag = false;
				System.Threading.Monitor.Enter(obj = ProtectedLicenseProvider.HeartbeatClient.clients, ref flag);
				try
				{
					if (ProtectedLicenseProvider.HeartbeatClient.clients.ContainsKey(sessionId))
					{
						ProtectedLicenseProvider.HeartbeatClient.clients[sessionId].SendHeartbeat(signal);
					}
				}
				finally
				{
					if (flag)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}

			/// <summary>
			/// Order: skip while connecting, reconnect if there is no channel, send, then test the
			/// timeout. The timeout test runs even when no channel could be made, so an unreachable
			/// server still leads to expiry after timeoutSeconds.
			/// </summary>
			internal void SendHeartbeat(object signal)
			{
				if (this.isConnecting)
				{
					return;
				}
				if (this.channel == null)
				{
					this.Reconnect();
				}
				if (this.channel != null)
				{
					try
					{
						byte[] array = System.BitConverter.GetBytes(this.productId);
						System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
						byte[] array2 = new byte[8];
						random.GetBytes(array2);
						// Same layout as in ExpiryWatchdog, with payload sharedKey. The type byte
						// is 2 only when signal is a boxed true; null, false or any other object
						// gives 1.
						byte[] array3 = new byte[33 + this.sharedKey.Length];
						if (signal is bool && (bool)signal)
						{
							array3[0] = 2;
						}
						else
						{
							array3[0] = 1;
						}
						System.Array.Copy(array, 0, array3, 1, 8);
						System.Array.Copy(array2, 0, array3, 9, 8);
						System.Array.Copy(this.installId.ToByteArray(), 0, array3, 17, 16);
						System.Array.Copy(this.sharedKey, 0, array3, 33, this.sharedKey.Length);
						byte[] array4 = this.channel.EIGwTGOrLkVIf0FnPhJw9iR(array3);
						if (array4 != null && array4.Length >= 8)
						{
							byte[] array5 = array4;
							// The reply is used as received once v3Im06Wu7M accepts it.
							if (ProtectedLicenseProvider.LicenseState.v3Im06Wu7M(array5))
							{
								System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(array5);
								System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream);
								memoryStream.Position = 0L;
								// Reply format: an Int32 length, that many body bytes, then the
								// tail, which is everything left. Example: a 100-byte reply whose
								// length field is 40 gives a 40-byte body and a 100 - 4 - 40 =
								// 56-byte tail.
								int length = binaryReader.ReadInt32();
								byte[] body = binaryReader.ReadBytes(length);
								byte[] tail = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)body.Length));
								binaryReader.Close();
								// Both bG5 checks must pass, one against this call's nonce and one
								// against the install id bytes, before lastSeen moves forward.
								if (ProtectedLicenseProvider.bG5(array2, tail, 0, 0, 8) && ProtectedLicenseProvider.bG5(this.installId.ToByteArray(), tail, 0, 8, 16))
								{
									this.lastSeen = System.DateTime.Now;
								}
							}
						}
					}
					catch
					{
						// Any failure in sending or parsing closes the channel and reconnects so
						// the next call starts on a new channel; lastSeen is not changed.
						try
						{
							this.CloseChannel();
						}
						catch
						{
						}
						try
						{
							this.Reconnect();
						}
						catch
						{
						}
					}
				}
				if ((System.DateTime.Now - this.lastSeen).TotalSeconds > (double)this.timeoutSeconds)
				{
					if (LicenseCoordinator.LicenseService.GPe().zPU)
					{
						LicenseCoordinator.LicenseService.GPe().uPL = ExpiryCodes.ExpiryAction.qUY;
					}
					else
					{
						if (LicenseCoordinator.LicenseService.GPe().xtp() == HostKinds.HostKind.HDD)
						{
							LicenseCoordinator.LicenseService.GPe().jtU(ExpiryCodes.ExpiryAction.qUY);
						}
						if (LicenseCoordinator.LicenseService.GPe().xtp() == HostKinds.HostKind.ExternalAssembly)
						{
							LicenseCoordinator.LicenseService.GPe().Mt6(ExpiryCodes.ExpiryAction.qUY);
						}
					}
					// The timer is stopped first, then vPj is given this SessionId, then NPZ runs,
					// and the shared expiry routine runs last.
					this.StopTimer();
					LicenseCoordinator.LicenseService.vPj(this.SessionId);
					LicenseCoordinator.LicenseService.NPZ();
					ProtectedLicenseProvider.HeartbeatClient.ExecuteExpiry(this.policy);
				}
			}

			/// <summary>
			/// The registry exists before any instance is created or any static method runs.
			/// </summary>
			static HeartbeatClient()
			{
				ProtectedLicenseProvider.HeartbeatClient.clients = new System.Collections.Generic.Dictionary<string, ProtectedLicenseProvider.HeartbeatClient>();
			}
		}

		/// <summary>
		/// MaxCount and CurrentCount are read by the checkers through their Counter field when
		/// deciding whether a limit has tripped.
		/// </summary>
		private class TrialCounter
		{
			internal int MaxCount;

			internal int CurrentCount;
		}

		/// <summary>
		/// One-shot check: CheckExpiry disposes its own timer on entry, so the callback runs once
		/// per timer.
		/// </summary>
		private class AssemblyMonitor
		{
			internal static ProtectedLicenseProvider.AssemblyMonitor Instance;

			internal System.Threading.Timer CheckTimer;

			internal ProtectedLicenseProvider.TrialCounter Counter;

			/// <summary>
			/// Keeps one instance from incrementing CurrentCount more than once.
			/// </summary>
			private bool counted;

			private ProtectedLicenseProvider.LicenseState policy;

			private System.Reflection.Assembly assembly;

			public AssemblyMonitor(ProtectedLicenseProvider.LicenseState policy, System.Reflection.Assembly assembly)
			{
				this.assembly = assembly;
				this.policy = policy;
			}

			public void Stop()
			{
				if (this.CheckTimer != null)
				{
					this.CheckTimer.Dispose();
				}
				// Instance is cleared even when no timer was set.
				ProtectedLicenseProvider.AssemblyMonitor.Instance = null;
			}

			internal void CheckExpiry(object timerState)
			{
				try
				{
					this.CheckTimer.Dispose();
				}
				catch
				{
				}
				// The increment happens before the limit test, so this run counts toward the
				// limit.
				if (!this.counted)
				{
					this.Counter.CurrentCount++;
					this.counted = true;
				}
				try
				{
					// With XT7A2F9vpZ set it trips once CurrentCount reaches MaxCount; for
					// example, with MaxCount 3 the third counted run trips. Without it, any count
					// above zero trips, which the increment above ensures for a counter that
					// starts at zero.
					if ((this.policy.XT7A2F9vpZ && this.Counter.MaxCount <= this.Counter.CurrentCount) || (!this.policy.XT7A2F9vpZ && this.Counter.CurrentCount > 0))
					{
						// NyEmyFlSXb chooses between rv3 and rpr for p3D. The action read back
						// through M3l is then passed to jtU or Mt6 according to the host kind.
						if (this.policy != null && this.policy.NyEmyFlSXb)
						{
							LicenseCoordinator.LicenseService.GPe().p3D(ExpiryCodes.ExpiryAction.rv3);
						}
						else
						{
							LicenseCoordinator.LicenseService.GPe().p3D(ExpiryCodes.ExpiryAction.rpr);
						}
						if (LicenseCoordinator.LicenseService.GPe().xtp() == HostKinds.HostKind.HDD)
						{
							LicenseCoordinator.LicenseService.GPe().jtU(LicenseCoordinator.LicenseService.GPe().M3l());
						}
						if (LicenseCoordinator.LicenseService.GPe().xtp() == HostKinds.HostKind.ExternalAssembly)
						{
							LicenseCoordinator.LicenseService.GPe().Mt6(LicenseCoordinator.LicenseService.GPe().M3l());
						}
						if (this.policy.qvxALEohlQ)
						{
							if (this.policy.aH2AKKcenR)
							{
								// In trial mode, a reminder timer is armed before the message is
								// shown. Remind terminates the process when that timer first
								// fires, after LicenseStatus milliseconds.
								if (ProtectedLicenseProvider.IsTrialMode)
								{
									ProtectedLicenseProvider.ReminderTask.ReminderTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new ProtectedLicenseProvider.ReminderTask().Remind), null, ProtectedLicenseProvider.LicenseStatus, 30000);
								}
								try
								{
									// The main window is disabled so it stops taking input while
									// the message is shown.
									ProtectedLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
								}
								catch
								{
								}
							}
							string text = this.policy.vtDAlRrs9b;
							ProtectedLicenseProvider.ShowMessage(text);
						}
						// When aH2AKKcenR is set, the process ends with exit code 1 after the
						// message step, whether or not a message was shown.
						if (this.policy.aH2AKKcenR)
						{
							try
							{
								ProtectedLicenseProvider.TerminateProcess(ProtectedLicenseProvider.GetCurrentProcess(), 1);
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}
			}
		}

		private class ReminderTask
		{
			internal static System.Threading.Timer ReminderTimer;

			/// <summary>
			/// Disposes the shared timer on the first call, so the 30000 ms period never repeats,
			/// then terminates the process with exit code 1.
			/// </summary>
			internal void Remind(object timerState)
			{
				ProtectedLicenseProvider.ReminderTask.ReminderTimer.Dispose();
				try
				{
					ProtectedLicenseProvider.TerminateProcess(ProtectedLicenseProvider.GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Trips when the recorded time qvRmZeyGHk reaches the policy date nvZAAgdVNt, using the
		/// same counting and termination steps as AssemblyMonitor.
		/// </summary>
		private class DateExpiryChecker
		{
			internal static ProtectedLicenseProvider.DateExpiryChecker Instance;

			internal System.Threading.Timer CheckTimer;

			internal ProtectedLicenseProvider.TrialCounter Counter;

			private bool counted;

			private ProtectedLicenseProvider.LicenseState policy;

			private ProtectedLicenseProvider.LicenseRecord state;

			private System.Type assemblyType;

			private byte[] key;

			private byte[] iv;

			public DateExpiryChecker(ProtectedLicenseProvider.LicenseState policy, ProtectedLicenseProvider.LicenseRecord state, System.Type assemblyType, byte[] key, byte[] iv)
			{
				// The empty arrays are replaced at once by the arguments, so null arguments leave
				// key and iv null.
				this.key = new byte[0];
				this.iv = new byte[0];
				this.policy = policy;
				this.state = state;
				this.assemblyType = assemblyType;
				this.key = key;
				this.iv = iv;
			}

			public void Stop()
			{
				if (this.CheckTimer != null)
				{
					this.CheckTimer.Dispose();
				}
				ProtectedLicenseProvider.DateExpiryChecker.Instance = null;
			}

			internal void CheckDate(object timerState)
			{
				bool flag = false;
				object obj;
				System.Threading.Monitor.Enter(obj = ProtectedLicenseProvider.SyncRoot, ref flag);
				try
				{
					// The recorded time moves forward to now only when now is at or after it, so
					// setting the clock back leaves the later recorded time in place. The updated
					// record is then passed by ref to dNUiBXEsEi.
					if (System.DateTime.Compare(System.DateTime.Now, this.state.qvRmZeyGHk) >= 0)
					{
						this.state.qvRmZeyGHk = System.DateTime.Now;
						ProtectedLicenseProvider.dNUiBXEsEi(ref this.state, this.assemblyType, true, null);
					}
					// Compared with the recorded time, not the clock, so an earlier clock still
					// trips once the recorded time has passed the limit.
					if (this.state.qvRmZeyGHk >= this.policy.nvZAAgdVNt)
					{
						if (!this.counted)
						{
							this.Counter.CurrentCount++;
							this.counted = true;
						}
						if ((this.policy.XT7A2F9vpZ && this.Counter.MaxCount <= this.Counter.CurrentCount) || (!this.policy.XT7A2F9vpZ && this.Counter.CurrentCount > 0))
						{
							try
							{
								if (this.policy != null && this.policy.NyEmyFlSXb)
								{
									LicenseCoordinator.LicenseService.GPe().p3D(ExpiryCodes.ExpiryAction.rv3);
								}
								else
								{
									LicenseCoordinator.LicenseService.GPe().p3D(ExpiryCodes.ExpiryAction.rpr);
								}
								if (LicenseCoordinator.LicenseService.GPe().xtp() == HostKinds.HostKind.HDD)
								{
									LicenseCoordinator.LicenseService.GPe().jtU(LicenseCoordinator.LicenseService.GPe().M3l());
								}
								if (LicenseCoordinator.LicenseService.GPe().xtp() == HostKinds.HostKind.ExternalAssembly)
								{
									LicenseCoordinator.LicenseService.GPe().Mt6(LicenseCoordinator.LicenseService.GPe().M3l());
								}
								// The timer is disposed before any message so no further ticks run
								// while the process is being stopped.
								this.CheckTimer.Dispose();
								if (this.policy.WQrA6YSHbR)
								{
									string text = this.policy.UplADJ0Lr0;
									// The placeholders in DefaultSettings are replaced with the
									// limit date and the current time, both formatted by
									// DateTime.ToString in the current culture.
									text = text.Replace(ProtectedLicenseProvider.DefaultSettings.paoWUrMQ0m, this.policy.nvZAAgdVNt.ToString());
									text = text.Replace(ProtectedLicenseProvider.DefaultSettings.nKkWcvdybG, System.DateTime.Now.ToString());
									if (this.policy.aH2AKKcenR)
									{
										if (ProtectedLicenseProvider.IsTrialMode)
										{
											ProtectedLicenseProvider.ReminderTask.ReminderTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new ProtectedLicenseProvider.ReminderTask().Remind), null, ProtectedLicenseProvider.LicenseStatus, 30000);
										}
										try
										{
											ProtectedLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
										}
										catch
										{
										}
									}
									ProtectedLicenseProvider.ShowMessage(text);
								}
								if (this.policy.aH2AKKcenR)
								{
									try
									{
										ProtectedLicenseProvider.TerminateProcess(ProtectedLicenseProvider.GetCurrentProcess(), 1);
									}
									catch
									{
									}
									// Returning from inside the try still runs the finally, so
									// SyncRoot is released.
									return;
								}
							}
							catch
							{
							}
						}
					}
				}
				finally
				{
					if (flag)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}
		}

		/// <summary>
		/// Tracks whole days of use in F3Jmj8hZZn, counted from the stored day h1vm2V3Bxy, against
		/// the policy limit JB4AWWy3y7.
		/// </summary>
		private class UsageExpiryChecker
		{
			internal static ProtectedLicenseProvider.UsageExpiryChecker Instance;

			internal System.Threading.Timer CheckTimer;

			private ProtectedLicenseProvider.LicenseState policy;

			private ProtectedLicenseProvider.LicenseRecord state;

			internal ProtectedLicenseProvider.TrialCounter Counter;

			private bool counted;

			private System.Type assemblyType;

			private byte[] key;

			private byte[] iv;

			/// <summary>
			/// As in DateExpiryChecker, the empty key and iv arrays are replaced at once by the
			/// arguments.
			/// </summary>
			public UsageExpiryChecker(ProtectedLicenseProvider.LicenseState policy, ProtectedLicenseProvider.LicenseRecord state, System.Type assemblyType, byte[] key, byte[] iv)
			{
				this.key = new byte[0];
				this.iv = new byte[0];
				this.policy = policy;
				this.state = state;
				this.assemblyType = assemblyType;
				this.key = key;
				this.iv = iv;
			}

			public void Stop()
			{
				if (this.CheckTimer != null)
				{
					this.CheckTimer.Dispose();
				}
				ProtectedLicenseProvider.UsageExpiryChecker.Instance = null;
			}

			internal void CheckUsage(object timerState)
			{
				bool flag = false;
				object obj;
				System.Threading.Monitor.Enter(obj = ProtectedLicenseProvider.SyncRoot, ref flag);
				try
				{
					int usedDays = this.state.F3Jmj8hZZn;
					// The test differs whenever at least one whole day separates now from the
					// stored day in either direction, because of Math.Abs.
					if (usedDays != this.state.F3Jmj8hZZn + System.Math.Abs(System.DateTime.Now.Subtract(this.state.h1vm2V3Bxy).Days))
					{
						System.DateTime now = System.DateTime.Now;
						// Days are added only when now is later; with a clock set back, nothing is
						// added but the stored day is still reset. Example: a stored day three
						// days ago and a count of 5 give 8.
						if (now.CompareTo(this.state.h1vm2V3Bxy) > 0)
						{
							this.state.F3Jmj8hZZn += System.Math.Abs(System.DateTime.Now.Subtract(this.state.h1vm2V3Bxy).Days);
						}
						System.DateTime dateTime = System.DateTime.Now;
						// The new stored day is today truncated to midnight, so later whole-day
						// differences are counted from the start of the day.
						System.DateTime value = new System.DateTime(dateTime.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
						this.state.h1vm2V3Bxy = value;
						// DtE receives the new count before the record is passed to dNUiBXEsEi.
						LicenseCoordinator.LicenseService.GPe().DtE(this.state.F3Jmj8hZZn);
						ProtectedLicenseProvider.dNUiBXEsEi(ref this.state, this.assemblyType, true, null);
					}
					// Strictly greater: with a limit of 30 the check trips on day 31.
					if (this.state.F3Jmj8hZZn > this.policy.JB4AWWy3y7)
					{
						if (!this.counted)
						{
							this.Counter.CurrentCount++;
							this.counted = true;
						}
						if ((this.policy.XT7A2F9vpZ && this.Counter.MaxCount <= this.Counter.CurrentCount) || (!this.policy.XT7A2F9vpZ && this.Counter.CurrentCount > 0))
						{
							try
							{
								if (this.policy != null && this.policy.NyEmyFlSXb)
								{
									LicenseCoordinator.LicenseService.GPe().p3D(ExpiryCodes.ExpiryAction.rv3);
								}
								else
								{
									LicenseCoordinator.LicenseService.GPe().p3D(ExpiryCodes.ExpiryAction.rpr);
								}
								if (LicenseCoordinator.LicenseService.GPe().xtp() == HostKinds.HostKind.HDD)
								{
									LicenseCoordinator.LicenseService.GPe().jtU(LicenseCoordinator.LicenseService.GPe().M3l());
								}
								if (LicenseCoordinator.LicenseService.GPe().xtp() == HostKinds.HostKind.ExternalAssembly)
								{
									LicenseCoordinator.LicenseService.GPe().Mt6(LicenseCoordinator.LicenseService.GPe().M3l());
								}
								this.CheckTimer.Dispose();
								if (this.policy.KRMAVvGLdr)
								{
									// The remaining days are clamped at zero so the message never
									// shows a negative number.
									int num = this.policy.JB4AWWy3y7 - this.state.F3Jmj8hZZn;
									if (num < 0)
									{
										num = 0;
									}
									string text = this.policy.wc4AQhjwmW;
									// The placeholders are replaced with the days used, the limit
									// and the remaining days.
									text = text.Replace(ProtectedLicenseProvider.DefaultSettings.v1KWOuxpnE, this.state.F3Jmj8hZZn.ToString());
									text = text.Replace(ProtectedLicenseProvider.DefaultSettings.eD2W1hK3Gv, this.policy.JB4AWWy3y7.ToString());
									text = text.Replace(ProtectedLicenseProvider.DefaultSettings.OlwWg9vo5V, num.ToString());
									if (this.policy.aH2AKKcenR)
									{
										if (ProtectedLicenseProvider.IsTrialMode)
										{
											ProtectedLicenseProvider.ReminderTask.ReminderTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new ProtectedLicenseProvider.ReminderTask().Remind), null, ProtectedLicenseProvider.LicenseStatus, 30000);
										}
										try
										{
											ProtectedLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
										}
										catch
										{
										}
									}
									ProtectedLicenseProvider.ShowMessage(text);
								}
								if (this.policy.aH2AKKcenR)
								{
									try
									{
										ProtectedLicenseProvider.TerminateProcess(ProtectedLicenseProvider.GetCurrentProcess(), 1);
									}
									catch
									{
									}
								}
							}
							catch
							{
							}
						}
					}
				}
				finally
				{
					if (flag)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}
		}

		private partial class ExpiryChecker
		{
			/// <summary>
			/// Instance is set to null by Stop.
			/// </summary>
			internal static ProtectedLicenseProvider.ExpiryChecker Instance;

			internal System.Threading.Timer CheckTimer;

			private ProtectedLicenseProvider.LicenseState policy;

			private ProtectedLicenseProvider.LicenseRecord state;

			/// <summary>
			/// Counter, counted and the fields below hold the same kind of state as in
			/// DateExpiryChecker and UsageExpiryChecker.
			/// </summary>
			internal ProtectedLicenseProvider.TrialCounter Counter;

			private bool counted;

			private System.Type assemblyType;

			private byte[] key;

			private byte[] iv;

			public void Stop()
			{
				if (this.CheckTimer != null)
				{
					this.CheckTimer.Dispose();
				}
				// Instance is cleared even when no timer was set.
				ProtectedLicenseProvider.ExpiryChecker.Instance = null;
			}

			public ExpiryChecker(ProtectedLicenseProvider.LicenseState policy, ProtectedLicenseProvider.LicenseRecord state, System.Type assemblyType, byte[] key, byte[] iv)
			{
				// The empty key and iv arrays are replaced at once by the arguments, as in the
				// other checkers.
				this.key = new byte[0];
				this.iv = new byte[0];
				this.policy = policy;
				this.state = state;
				this.assemblyType = assemblyType;
				this.key = key;
				this.iv = iv;
			}
		}
	}
}
