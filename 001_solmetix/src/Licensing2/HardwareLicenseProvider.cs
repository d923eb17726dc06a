/*
 * Decides whether a type may run by first decrypting a license definition held in a manifest
 * resource, then looking for a user license. The user license is sought in a saved license key, in
 * manifest resources of related assemblies and in files in several folders, and the first
 * candidate that decrypts, parses and passes every check is taken. Besides plain validation it can
 * create an activation request, apply an activation code, and verify or import raw license bytes.
 * The chosen license's settings are copied onto the embedded definition and published to
 * ConfigStore, and a persisted UsageState (save counter, days used, runs, last-seen dates) is
 * advanced and saved. The method then returns a LicenseInstance, returns null after requesting
 * shutdown, or starts timer-driven watchers that share one UsageCounters object; positive results
 * are cached per assembly full name in b4q and J47.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using Metadata;
using Storage;

namespace Licensing2 {

	internal partial class HardwareLicenseProvider : LicenseProvider {

		/// <summary>
		/// Returns a LicenseInstance when use is allowed and null when it is not. The mode flags
		/// are tested in the order createRequest, activate, verifyLicenseBytes, importLicenseBytes;
		/// useLicenseFile only chooses the license source during plain validation.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal License ValidateLicense(LicenseContext context, Type type, object instance, bool reserved,
			bool useLicenseFile, bool createRequest, bool activate, string activationCode, string licenseFilePath,
			byte[] licenseBytes, bool forceExpired, bool verifyLicenseBytes, bool importLicenseBytes) {

			// The 15-second timer and the PUW start time are set up only on the first call, while
			// EpD is still false and no timer exists; EpD is set right after so later calls skip
			// this.
			if (!ConfigStore.EpD && w4z == null) {
				PUW = DateTime.Now;
				w4z = new System.Timers.Timer(15000d);
				w4z.Elapsed += new System.Timers.ElapsedEventHandler(Sho);
				w4z.Enabled = true;
			}
			ConfigStore.EpD = true;
			nhB(false);

			// Fast path for plain validation. A cached result for the type's assembly is returned
			// without redoing any checks, and so is the anchor assembly's result when the type's
			// assembly is among the anchor's references. A false flag in J47 yields null, and any
			// exception here is swallowed so full validation proceeds.
			if (!useLicenseFile && !createRequest && !activate && !verifyLicenseBytes && !importLicenseBytes) {
				try {
					string assemblyName = type.Assembly.FullName;
					if (b4q[assemblyName] != null) {
						if ((bool)J47[assemblyName])
							return (License)b4q[assemblyName];
						return null;
					}
					// The anchor is the assembly of a type resolved from a fixed metadata token.
					// When the anchor has no cached result and one of its references has its own
					// full name, validation continues against the anchor type instead of the
					// caller's type.
					Assembly anchor = ResolveToken(33554879).Assembly;
					AssemblyName[] references = anchor.GetReferencedAssemblies();
					if (b4q[anchor.FullName] != null) {
						for (int i = 0; i < references.Length; i++) {
							if (type.Assembly.GetName().FullName == references[i].FullName) {
								if ((bool)J47[anchor.FullName])
									return (License)b4q[anchor.FullName];
								return null;
							}
						}
					} else {
						for (int i = 0; i < references.Length; i++) {
							if (anchor.GetName().FullName == references[i].FullName) {
								type = ResolveToken(33554879);
								break;
							}
						}
					}
				} catch {}
			}

			// The embedded definition starts empty and is filled from the decrypted manifest
			// resource read just below; later it also receives the accepted license's settings.
			LicenseData embedded = new LicenseData();
			new LicenseInstance(this, "");
			// The whole embedded resource is read into memory; the reader is closed only after the
			// decryption further down succeeds.
			BinaryReader reader = new BinaryReader(ResolveToken(33554873).Assembly.GetManifestResourceStream(StringPool.ResourceStrings.TvA(46458)));
			reader.BaseStream.Position = 0L;
			byte[] decrypted = new byte[0];
			byte[] raw = reader.ReadBytes((int)reader.BaseStream.Length);

			// Key and IV placeholders.
			h4L = new byte[32];
			d4x = new byte[16];

			// Makes sure the shared data folder exists before UsageState is loaded or saved; a
			// failure to create it is ignored.
			try {
				string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + MessageTokens.kUi;
				if (!Directory.Exists(dataFolder))
					Directory.CreateDirectory(dataFolder);
			} catch {}

			// Activation request: loads or creates the UsageState, stores a fresh request number
			// in srt and saves it. It then encrypts the activation code (or the Ohw value when the
			// code is empty) followed by that number, and publishes the Base64 text in
			// MachineSettings.op3. SeedPrefix is emptied for the duration and restored afterwards,
			// and this mode always returns null.
			if (createRequest) {
				string savedPrefix = SeedPrefix;
				SeedPrefix = "";
				try {
					// The key is recomputed after SeedPrefix changes and before any state is read.
					ComputeLicenseKey(true);
					UsageState pending = null;
					// The three loaders are called with the same reference; if it is still null
					// after them, a new UsageState is used.
					Yh3(ref pending, null, true);
					Ah8(ref pending, type, null);
					Khv(ref pending, null, true);
					if (pending == null)
						pending = new UsageState();
					// MhQ receives the tick count before jhf produces the request number from the
					// bounds 10000000 and 2147483646. The number is saved in srt so a later
					// activation code can be matched against it.
					MhQ(Environment.TickCount);
					pending.srt = jhf(10000000, 2147483646);
					Yh4(ref pending, type, true, null);
					SymmetricAlgorithm algorithm = StringPool.ResourceStrings.Cvs();
					algorithm.Mode = CipherMode.CBC;
					ICryptoTransform encryptor = algorithm.CreateEncryptor(h4L, d4x);
					MemoryStream buffer = new MemoryStream();
					CryptoStream stream = new CryptoStream(buffer, encryptor, CryptoStreamMode.Write);
					byte[] seed = new byte[0];
					// activationCode must not be null here: a null value throws, the catch
					// swallows it and no request text is published.
					if (activationCode.Length > 0)
						seed = Encoding.ASCII.GetBytes(activationCode + pending.srt.ToString());
					else
						seed = Encoding.ASCII.GetBytes(Ohw(true, true, true, true, true, true) + pending.srt.ToString());
					stream.Write(seed, 0, seed.Length);
					stream.FlushFinalBlock();
					decrypted = buffer.ToArray();
					MachineSettings.op3 = Convert.ToBase64String(decrypted);
					buffer.Close();
					stream.Close();
					pending = null;
				} catch {}
				SeedPrefix = savedPrefix;
				return null;
			}

			// Activation succeeds at once when no request is pending (srt is 0). Otherwise the
			// Base64 code is decrypted, read as UTF-16 text, and accepted only if it contains the
			// pending number, after which srt is cleared and saved. If no UsageState is found,
			// reading srt throws and the catch returns null; SeedPrefix is restored on every exit
			// path.
			if (activate) {
				string savedPrefix = SeedPrefix;
				SeedPrefix = "";
				try {
					ComputeLicenseKey(true);
					UsageState pending = null;
					Yh3(ref pending, null, true);
					Ah8(ref pending, type, null);
					Khv(ref pending, null, true);
					if (pending.srt == 0) {
						SeedPrefix = savedPrefix;
						return new LicenseInstance(this, "");
					}
					// Text that is not valid Base64 throws here and ends in the catch, which
					// returns null.
					byte[] code = Convert.FromBase64String(activationCode);
					decrypted = Decrypt(code);
					string text = Encoding.Unicode.GetString(decrypted, 0, decrypted.Length);
					// For srt 48213907, any decrypted text containing "48213907" activates.
					// Clearing srt to 0 makes the next activation call succeed immediately through
					// the check above.
					if (text != null && text.Length > 0 && text.IndexOf(pending.srt.ToString()) >= 0) {
						pending.srt = 0;
						Yh4(ref pending, type, true, null);
						SeedPrefix = savedPrefix;
						return new LicenseInstance(this, "");
					}
					SeedPrefix = savedPrefix;
					return null;
				} catch {
					SeedPrefix = savedPrefix;
					return null;
				}
			}

			// If the embedded resource fails to decrypt, decrypted stays empty and the reader
			// stays open; the check below then decides.
			try {
				decrypted = Decrypt(raw);
				reader.Close();
			} catch (Exception) {}

			// orO runs only when qrU accepts the bytes, and nGy is read after both. Any failure
			// requests shutdown and returns null.
			if (!embedded.qrU(decrypted) || !embedded.orO(decrypted) || !embedded.nGy) {
				RequestShutdown();
				return null;
			}

			FUD = embedded;
			// TUa uses -1 as a not-yet-set marker, so the reminder delay is taken from the first
			// embedded definition only. QGg is multiplied by 1000, so 30 becomes 30000
			// milliseconds for the reminder timer.
			if (TUa == -1) {
				TUa = embedded.QGg * 1000;
				LUf = embedded.MGS;
			}
			// r4M holds the alternative SeedPrefix used by the second pass of the state-loading
			// loop and by AdoptLicense when a license has no KGW.
			if (embedded.KGW)
				r4M = embedded.IGE;

			// Returns a license when the supplied bytes decrypt and pass qrU, and null when they
			// do not. If decryption throws, the call falls through to normal validation.
			if (verifyLicenseBytes) {
				try {
					if (embedded.qrU(Decrypt(licenseBytes)))
						return new LicenseInstance(this, "");
					return null;
				} catch {}
			}

			// Import layout is a 32-bit length, a header of that many bytes, then the body, which
			// is stored in SettingsHolder.TpU. For a 30-byte payload starting with length 6, the
			// header is 6 bytes and the body 30 - 4 - 6 = 20 bytes. An exception falls through to
			// normal validation.
			if (importLicenseBytes) {
				try {
					byte[] payload = Decrypt(licenseBytes);
					MemoryStream payloadStream = new MemoryStream(payload);
					BinaryReader payloadReader = new BinaryReader(payloadStream);
					payloadStream.Position = 0L;
					byte[] header = payloadReader.ReadBytes(payloadReader.ReadInt32());
					byte[] body = payloadReader.ReadBytes((int)(payloadStream.Length - 4L - header.Length));
					payloadReader.Close();
					SettingsHolder.TpU = body;
					return new LicenseInstance(this, "");
				} catch {}
			}

			// Resets license-derived fields before the search. cGQ of 28 is the default day
			// interval compared in OnlineCheckDue.
			try {
				embedded.GGC = "";
				embedded.cGQ = 28;
				embedded.oGV = false;
				embedded.KGI = 5;
				embedded.hGf = 0;
				embedded.mrd = false;
				embedded.krR = false;
				embedded.xG6 = false;
				embedded.nGy = false;
				embedded.Ere = false;
				embedded.crS = StringPool.ResourceStrings.TvA(46534);
				embedded.drg = string.Empty;
				embedded.MrX = false;
			} catch {}

			// accepted holds the license that passed every check. lastRead holds the last
			// candidate that parsed, whose bGL entries are still published when nothing was
			// accepted.
			LicenseData accepted = null;
			LicenseData lastRead = null;
			bool confirmedOnline = false;

			// With none of the seven restriction flags set, the embedded definition needs no user
			// license, so the result is cached and returned before any search.
			if (!(embedded.dGl || embedded.pGD || embedded.VG9 || embedded.CGZ || embedded.bGJ || embedded.uGk || embedded.CGu)) {
				CacheLicense(type);
				return new LicenseInstance(this, "");
			}

			CacheLicense(type);
			// The resource location starts as Inbuilt. AdoptLicense later switches it to HDD or
			// ExternalAssembly, which PublishActiveTier uses to choose the reporting channel.
			ConfigStore.KTc().LYh(ResourceLocation.Inbuilt);
			ComputeLicenseKey(true);
			// These flags record why no license was accepted and feed the tier chosen after the
			// search, checked in the order pending request, concurrency, invalid, floating.
			bool concurrencyRejected = false;
			bool floatingRejected = false;
			ProductTier floatingTier = (ProductTier)0;
			bool invalidFound = false;
			UsageState state = null;
			bool requestPending = false;

			// Loads UsageState up to twice: once with an empty SeedPrefix and, only when KGW is
			// set, again with r4M. Of the copies at MUr, IUO and the shared kUi and sUm locations,
			// the one with the largest Or3 wins. When a backup copy is newer, refresh re-saves the
			// state so the copies agree again, and after the loop state holds the last pass's
			// result.
			try {
				N4d = 0u;
				while (N4d < 2u) {
					if (N4d > 0u && !embedded.KGW)
						break;
					state = null;
					SeedPrefix = (N4d == 0u) ? "" : r4M;
					ComputeLicenseKey(true);
					UsageState secondary = null;
					UsageState sharedState = null;
					UsageState sharedBackup = null;
					ulong newest = 0ul;
					bool refresh = false;
					// For example, with the MUr copy at Or3 40 and IUO at 42, the IUO copy is used
					// and refresh is set; a shared copy at 45 would then replace it.
					Yh3(ref state, MessageTokens.MUr, true);
					if (state != null)
						newest = state.Or3;
					Yh3(ref secondary, MessageTokens.IUO, true);
					if (secondary != null && secondary.Or3 > newest) {
						refresh = true;
						state = secondary;
						newest = state.Or3;
					}
					Khv(ref sharedState, MessageTokens.kUi, true);
					Khv(ref sharedBackup, MessageTokens.sUm, true);
					if (sharedBackup != null) {
						if (sharedState == null) {
							sharedState = sharedBackup;
						} else if (sharedBackup.Or3 > sharedState.Or3) {
							sharedState = sharedBackup;
							refresh = true;
						}
					}
					if (sharedState != null && sharedState.Or3 > newest) {
						state = sharedState;
						newest = state.Or3;
					}
					Ah8(ref state, type, null);
					if (refresh)
						Yh4(ref state, type, true, null);
					if (state == null)
						state = new UsageState();
					// A non-zero srt in the first pass means an activation request is still
					// pending. Tier 8 is reported on all three channels and the whole license
					// search below is skipped.
					if (N4d == 0u && state.srt > 0) {
						ConfigStore.KTc().cYu((ProductTier)8);
						ConfigStore.KTc().BYN((ProductTier)8);
						ConfigStore.KTc().IY8((ProductTier)8);
						requestPending = true;
						CacheLicense(type);
					}
					N4d++;
				}
			} catch {}

			if (!requestPending) {
				byte[] savedKey = new byte[0];
				// At runtime a license key saved in the LicenseContext is preferred: first the one
				// for the key type itself, then the one for each loaded assembly, stopping at the
				// first non-empty key.
				if (context != null && embedded.iG2) {
					try {
						if (context.UsageMode == LicenseUsageMode.Runtime) {
							Type keyType = ResolveToken(33554872);
							string saved = context.GetSavedLicenseKey(keyType, null);
							if (saved == null || saved.Length == 0) {
								Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
								for (int i = 0; i < loaded.Length; i++) {
									string candidateKey = context.GetSavedLicenseKey(keyType, loaded[i]);
									if (candidateKey != null && candidateKey.Length > 0) {
										saved = candidateKey;
										break;
									}
								}
							}
							if (saved != null && saved.Length > 0)
								savedKey = Convert.FromBase64String(saved);
						}
					} catch {}

					// Without a saved key, a key file is read. The primary file is used unless an
					// index file has exactly two lines, names an existing file on the first, and
					// its second line differs from the Base64 digest of that file; a rejected
					// primary yields no key and the secondary is not tried. The secondary is read
					// only when the primary is missing, and the bytes read are stored back in the
					// context.
					try {
						if (savedKey.Length == 0) {
							string baseName = lhC(StringPool.ResourceStrings.TvA(46552));
							string primaryFile = rhb(baseName);
							string secondaryFile = ihy(baseName);
							string indexFile = rh6(baseName);
							if (File.Exists(primaryFile)) {
								bool usePrimary = true;
								try {
									if (File.Exists(indexFile)) {
										string[] lines = File.ReadAllLines(indexFile);
										if (lines != null && lines.Length == 2 && File.Exists(lines[0])) {
											string digest = Convert.ToBase64String(StringPool.ResourceStrings.bv9(File.ReadAllBytes(lines[0])));
											if (digest != lines[1])
												usePrimary = false;
										}
									}
								} catch {}
								if (usePrimary) {
									savedKey = ReadFileBytes(primaryFile);
									context.SetSavedLicenseKey(ResolveToken(33554872), Convert.ToBase64String(savedKey));
								}
							} else if (File.Exists(secondaryFile)) {
								savedKey = ReadFileBytes(secondaryFile);
								context.SetSavedLicenseKey(ResolveToken(33554872), Convert.ToBase64String(savedKey));
							}
						}
					} catch (Exception) {}
				}

				// An explicit license file, or licenseBytes when the path is empty, replaces every
				// other source. Its outcomes are reported through IY8, the channel paired with the
				// HDD location.
				if (useLicenseFile) {
					byte[] fileContent = new byte[0];
					if (licenseFilePath.Length > 0) {
						try {
							fileContent = ReadFileBytes(licenseFilePath);
						} catch {}
					} else {
						fileContent = licenseBytes;
					}
					if (fileContent == null)
						fileContent = new byte[0];
					if (fileContent.Length > 0) {
						LicenseData candidate = new LicenseData();
						decrypted = new byte[0];
						try {
							decrypted = Decrypt(fileContent);
						} catch {
							decrypted = new byte[0];
						}
						if (decrypted.Length > 0) {
							// Bytes that decrypt but fail qrU mark the source invalid with tier 6.
							if (!candidate.qrU(decrypted)) {
								ConfigStore.KTc().IY8((ProductTier)6);
								invalidFound = true;
							} else {
								bool valid = true;
								try {
									candidate.orO(decrypted);
									lastRead = candidate;
									valid = AcceptCandidate(candidate, context, false, ref concurrencyRejected);
									if (valid)
										accepted = candidate;
								} catch {}

								// If orO or AcceptCandidate throws, valid stays true while
								// accepted stays null. MatchesLoadedAssemblies then throws on the
								// null license, matched stays false, and the candidate is recorded
								// as invalid.
								if (valid) {
									bool matched = false;
									try {
										matched = MatchesLoadedAssemblies(accepted);
									} catch {}
									if (!matched)
										accepted = null;
									if (accepted == null) {
										ConfigStore.KTc().IY8((ProductTier)6);
										invalidFound = true;
									}
								}

								// Floating licenses (Ere) must pass PassesFloatingCheck. Its
								// failure tier is reported and kept in floatingTier for the final
								// tier choice.
								try {
									if (valid && accepted != null && candidate.Ere) {
										ProductTier tier;
										if (!PassesFloatingCheck(candidate, licenseBytes, embedded, out tier)) {
											ConfigStore.KTc().IY8(tier);
											floatingTier = tier;
											floatingRejected = true;
											valid = false;
											accepted = null;
										}
									}
								} catch {}

								// Licenses with mrd are confirmed online only when OnlineCheckDue
								// finds the interval has passed. Success sets confirmedOnline so
								// state is saved after the search; failure reports tier 7 and
								// drops the license.
								if (valid && accepted != null && candidate.mrd && OnlineCheckDue(candidate, state)) {
									if (ConfirmOnline(candidate, licenseBytes, embedded, state)) {
										confirmedOnline = true;
									} else {
										ConfigStore.KTc().IY8((ProductTier)7);
										valid = false;
										accepted = null;
									}
								}

								// AdoptLicense keeps the payload in g4j and switches the resource
								// location to HDD.
								if (accepted != null)
									AdoptLicense(accepted, fileContent, false);
							}
						}
					}
				} else {
					// A key from the context or a key file is checked the same way as a license
					// file, but results go through BYN, the channel paired with the
					// ExternalAssembly location.
					if (embedded.iG2 && savedKey.Length > 0) {
						ConfigStore.KTc().BYN((ProductTier)4);
						try {
							LicenseData candidate = new LicenseData();
							decrypted = new byte[0];
							byte[] payload = new byte[0];
							try {
								payload = savedKey;
								decrypted = Decrypt(savedKey);
							} catch (Exception) {
								decrypted = new byte[0];
							}
							if (decrypted.Length > 0) {
								if (candidate.qrU(decrypted)) {
									bool valid = true;
									try {
										candidate.orO(decrypted);
										lastRead = candidate;
										valid = AcceptCandidate(candidate, context, true, ref concurrencyRejected);
										if (valid)
											accepted = candidate;
									} catch {}

									try {
										if (valid) {
											if (!MatchesLoadedAssemblies(accepted))
												accepted = null;
											if (accepted == null) {
												ConfigStore.KTc().BYN((ProductTier)6);
												invalidFound = true;
											}
										}
									} catch {}

									try {
										if (valid && accepted != null && candidate.Ere) {
											ProductTier tier;
											if (!PassesFloatingCheck(candidate, payload, embedded, out tier)) {
												ConfigStore.KTc().BYN(tier);
												floatingTier = tier;
												floatingRejected = true;
												valid = false;
												accepted = null;
											}
										}
									} catch {}

									if (valid && accepted != null && candidate.mrd && OnlineCheckDue(candidate, state)) {
										if (ConfirmOnline(candidate, payload, embedded, state)) {
											confirmedOnline = true;
										} else {
											ConfigStore.KTc().BYN((ProductTier)7);
											valid = false;
											accepted = null;
										}
									}

									if (accepted != null)
										AdoptLicense(accepted, payload, true);
								} else {
									ConfigStore.KTc().BYN((ProductTier)6);
									invalidFound = true;
								}
							}
						} catch {}
					}

					// Falls back to manifest resources of the calling, entry and executing
					// assemblies and the type's assembly, in that order. The seen table keeps each
					// assembly to a single pass.
					if (accepted == null && embedded.iG2) {
						ConfigStore.KTc().BYN((ProductTier)4);
						ArrayList sources = new ArrayList();
						Hashtable seen = new Hashtable();
						try {
							if (Assembly.GetCallingAssembly() != null) {
								Assembly calling = Assembly.GetCallingAssembly();
								seen.Add(calling, calling);
								sources.Add(calling);
							}
						} catch {}
						try {
							if (Assembly.GetEntryAssembly() != null) {
								Assembly entry = Assembly.GetEntryAssembly();
								if (!seen.ContainsKey(entry)) {
									seen.Add(entry, entry);
									sources.Add(entry);
								}
							}
						} catch {}
						try {
							if (Assembly.GetExecutingAssembly() != null) {
								Assembly executing = Assembly.GetExecutingAssembly();
								if (!seen.ContainsKey(executing)) {
									seen.Add(executing, executing);
									sources.Add(executing);
								}
							}
						} catch {}
						Assembly typeAssembly = type.Assembly;
						if (!seen.ContainsKey(typeAssembly)) {
							seen.Add(typeAssembly, typeAssembly);
							sources.Add(typeAssembly);
						}

						for (int index = 0; index < sources.Count; index++) {
							try {
								Assembly source = (Assembly)sources[index];
								string separator = StringPool.ResourceStrings.TvA(41826);
								// The resource pattern is SGR with ErD replaced by Ar0, cut to the
								// part after the last separator, so a path-like value keeps only
								// its last segment. Resource names match when they contain it,
								// ignoring case.
								string pattern = embedded.SGR.Replace(MessageTokens.ErD, MessageTokens.Ar0);
								if (pattern != null && pattern.Contains(separator)) {
									int position = pattern.LastIndexOf(separator);
									if (position + 1 < pattern.Length)
										pattern = pattern.Substring(position + 1);
								}
								string[] names = source.GetManifestResourceNames();
								for (int n = 0; n < names.Length; n++) {
									try {
										if (names[n].ToUpper().IndexOf(pattern.ToUpper()) >= 0) {
											LicenseData candidate = new LicenseData();
											decrypted = new byte[0];
											byte[] payload = new byte[0];
											try {
												Stream resource = source.GetManifestResourceStream(names[n]);
												resource.Position = 0L;
												byte[] content = new byte[resource.Length];
												resource.Read(content, 0, content.Length);
												resource.Close();
												payload = content;
												decrypted = Decrypt(content);
											} catch {
												decrypted = new byte[0];
											}
											if (decrypted.Length > 0) {
												if (candidate.qrU(decrypted)) {
													candidate.orO(decrypted);
													lastRead = candidate;
													bool valid = AcceptCandidate(candidate, context, true, ref concurrencyRejected);
													if (valid)
														accepted = candidate;
													if (valid) {
														// Requirements are checked here against the assembly
														// that holds the resource, not against every loaded
														// assembly.
														if (!MeetsRequirements(accepted, source))
															accepted = null;
														if (accepted == null) {
															ConfigStore.KTc().BYN((ProductTier)6);
															invalidFound = true;
														}
													}
													if (valid && accepted != null && candidate.Ere) {
														ProductTier tier;
														if (!PassesFloatingCheck(candidate, payload, embedded, out tier)) {
															ConfigStore.KTc().BYN(tier);
															floatingTier = tier;
															floatingRejected = true;
															valid = false;
															accepted = null;
														}
													}
													if (valid && accepted != null && candidate.mrd && OnlineCheckDue(candidate, state)) {
														if (ConfirmOnline(candidate, payload, embedded, state)) {
															confirmedOnline = true;
														} else {
															ConfigStore.KTc().BYN((ProductTier)7);
															valid = false;
															accepted = null;
														}
													}
													// A parsed but rejected candidate moves on to the
													// next resource name without being flagged again;
													// only bytes that decrypt but fail qrU reach the
													// tier 6 lines below. After adoption, break leaves
													// the name loop.
													if (accepted == null)
														continue;
													AdoptLicense(accepted, payload, true);
													break;
												}
												ConfigStore.KTc().BYN((ProductTier)6);
												invalidFound = true;
											}
										}
									} catch {}
								}
							} catch {}
						}
					}

					// When HGN is set, license files matching SGR are searched in several folders.
					// These are the folder of bhm() or of the type's assembly location (the latter
					// also when it differs), the base directory, the private bin path, two folders
					// named in AppDomain data, and the folder part of SGR.
					if (accepted == null && embedded.HGN) {
						ConfigStore.KTc().IY8((ProductTier)4);
						ArrayList folders = new ArrayList();
						string separator = StringPool.ResourceStrings.TvA(41826);
						try {
							if (File.Exists(bhm())) {
								folders.Add(Path.GetDirectoryName(bhm()) + separator);
							} else if (StringPool.ResourceStrings.avF(type.Assembly).ToString().Length > 0
								&& File.Exists(StringPool.ResourceStrings.avF(type.Assembly).ToString())) {
								folders.Add(Path.GetDirectoryName(StringPool.ResourceStrings.avF(type.Assembly).ToString()) + separator);
							}
						} catch {}
						try {
							if (File.Exists(bhm())
								&& StringPool.ResourceStrings.avF(type.Assembly).ToString().Length > 0
								&& File.Exists(StringPool.ResourceStrings.avF(type.Assembly).ToString())
								&& Path.GetDirectoryName(bhm()).ToString() != Path.GetDirectoryName(StringPool.ResourceStrings.avF(type.Assembly).ToString()).ToString()) {
								folders.Add(Path.GetDirectoryName(StringPool.ResourceStrings.avF(type.Assembly).ToString()) + separator);
							}
						} catch {}
						try {
							// ArrayList.IndexOf compares strings by value, so the base directory
							// is skipped only when an identical string is listed already; entries
							// ending in an added separator do not count.
							if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory)
								&& folders.IndexOf(AppDomain.CurrentDomain.BaseDirectory) < 0) {
								folders.Add(AppDomain.CurrentDomain.BaseDirectory);
							}
						} catch {}
						try {
							if (Directory.Exists(AppDomain.CurrentDomain.SetupInformation.PrivateBinPath))
								folders.Add(AppDomain.CurrentDomain.SetupInformation.PrivateBinPath);
						} catch {}
						try {
							if (AppDomain.CurrentDomain.GetData(StringPool.ResourceStrings.TvA(47386)) != null) {
								string configured = AppDomain.CurrentDomain.GetData(StringPool.ResourceStrings.TvA(47386)).ToString();
								if (Directory.Exists(configured))
									folders.Add(configured + separator);
							}
						} catch {}
						try {
							if (AppDomain.CurrentDomain.GetData(StringPool.ResourceStrings.TvA(47416)) != null) {
								string configured = AppDomain.CurrentDomain.GetData(StringPool.ResourceStrings.TvA(47416)).ToString();
								if (Directory.Exists(configured))
									folders.Add(configured + separator);
							}
						} catch {}

						// The folder part of SGR has its tokens replaced by special folders, and
						// the TvA(47606) token by the anchor assembly's directory. The folder is
						// added only when the last separator lies past position 0, while the mask
						// keeps only the part after it.
						string fileMask = embedded.SGR;
						if (fileMask != null && fileMask.Contains(separator)) {
							try {
								int position = fileMask.LastIndexOf(separator);
								if (position > 0) {
									string folder = fileMask.Substring(0, position);
									folder = folder.Replace(StringPool.ResourceStrings.TvA(47518), Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))
										.Replace(StringPool.ResourceStrings.TvA(47556), Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
									folder = folder.Replace(StringPool.ResourceStrings.TvA(47450), Environment.GetFolderPath(Environment.SpecialFolder.Personal));
									folder = folder.Replace(StringPool.ResourceStrings.TvA(47480), Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments));
									folder = folder.Replace(StringPool.ResourceStrings.TvA(47646), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
									string assemblyToken = StringPool.ResourceStrings.TvA(47606);
									if (folder.Contains(assemblyToken))
										folder = folder.Replace(assemblyToken, Path.GetDirectoryName(ResolveToken(33554879).Assembly.Location));
									folders.Add(folder);
								}
								if (position + 1 < fileMask.Length)
									fileMask = fileMask.Substring(position + 1);
							} catch {}
						}

						for (int folderIndex = 0; folderIndex < folders.Count; folderIndex++) {
							try {
								// fileMask serves as a search pattern; a folder that is missing or
								// unreadable throws and the catch moves on to the next folder.
								string[] files = Directory.GetFiles((string)folders[folderIndex], fileMask);
								try {
									// File names are sorted by the collected timestamps, ascending
									// with the names as companion array, then reversed, so the
									// newest file is tried first. If this fails, the order from
									// GetFiles is kept.
									DateTime[] dates = new DateTime[files.Length];
									for (int i = 0; i < files.Length; i++) {
										dates[i] = new FileInfo(files[i]).LastWriteTime;
										if (dates[i].Year >= 1600)
											dates[i] = new FileInfo(files[i]).CreationTime;
									}
									Array.Sort<DateTime, string>(dates, files);
									Array.Reverse(files);
								} catch {}

								for (int f = 0; f < files.Length; f++) {
									try {
										LicenseData candidate = new LicenseData();
										decrypted = new byte[0];
										byte[] payload = new byte[0];
										try {
											FileStream licenseStream = new FileStream(files[f], FileMode.Open, FileAccess.Read);
											licenseStream.Position = 0L;
											byte[] content = new byte[licenseStream.Length];
											licenseStream.Read(content, 0, content.Length);
											licenseStream.Close();
											payload = content;
											decrypted = Decrypt(content);
										} catch {
											decrypted = new byte[0];
										}
										if (decrypted.Length > 0) {
											if (candidate.qrU(decrypted)) {
												candidate.orO(decrypted);
												lastRead = candidate;
												bool valid = AcceptCandidate(candidate, context, false, ref concurrencyRejected);
												if (valid)
													accepted = candidate;
												if (valid) {
													if (!MatchesLoadedAssemblies(accepted))
														accepted = null;
													if (accepted == null) {
														ConfigStore.KTc().IY8((ProductTier)6);
														invalidFound = true;
													}
												}
												if (valid && accepted != null && candidate.Ere) {
													ProductTier tier;
													if (!PassesFloatingCheck(candidate, payload, embedded, out tier)) {
														ConfigStore.KTc().IY8(tier);
														floatingTier = tier;
														floatingRejected = true;
														valid = false;
														accepted = null;
													}
												}
												if (valid && accepted != null && candidate.mrd && OnlineCheckDue(candidate, state)) {
													if (ConfirmOnline(candidate, payload, embedded, state)) {
														confirmedOnline = true;
													} else {
														ConfigStore.KTc().IY8((ProductTier)7);
														valid = false;
														accepted = null;
													}
												}
												if (accepted == null)
													continue;
												// At design time with iG2 set, the adopted payload
												// in g4j and the file path are handed to
												// ConfigStore.qTT. The break stops at the first
												// adopted file of this folder.
												AdoptLicense(accepted, payload, false);
												if (embedded.iG2 && LicenseManager.CurrentContext != null && LicenseManager.UsageMode == LicenseUsageMode.Designtime)
													ConfigStore.qTT(g4j, files[f]);
												break;
											}
											ConfigStore.KTc().IY8((ProductTier)6);
											invalidFound = true;
										}
									} catch {}
								}
							} catch {}
						}
					}
				}
			}

			// copied tells whether a license was accepted. restricted starts true and is cleared
			// when the accepted license has no restriction flags or does not carry its own
			// restriction settings (xG6).
			bool copied = false;
			bool restricted = true;
			// Saves state so the Xru time set by a successful online confirmation persists.
			if (confirmedOnline)
				Yh4(ref state, type, true, null);

			if (accepted != null) {
				try {
					SeedPrefix = accepted.KGW ? accepted.IGE : r4M;
					copied = true;
					embedded.mrd = accepted.mrd;
					embedded.GGC = accepted.GGC;
					embedded.Ere = accepted.Ere;
					embedded.crS = accepted.crS;
					embedded.drg = accepted.drg;
					embedded.MrX = accepted.MrX;
					embedded.hGf = accepted.hGf;
					embedded.xG6 = accepted.xG6;
					embedded.bGL = accepted.bGL;
					embedded.krR = accepted.krR;
					embedded.VGn = accepted.VGn;
					embedded.Vrx = accepted.Vrx;
					embedded.JrH = accepted.JrH;
					embedded.TrL = accepted.TrL;
					embedded.tGb = accepted.tGb;
					embedded.YrM = accepted.YrM;
					embedded.Jrz = accepted.Jrz;
					embedded.wGP = accepted.wGP;
				} catch {}
				try {
					if (!(accepted.dGl || accepted.pGD || accepted.VG9 || accepted.CGZ || accepted.bGJ || accepted.uGk || accepted.CGu))
						restricted = false;
					// Only with xG6 does the accepted license's restriction set replace the
					// embedded one; without it the license lifts all restrictions.
					if (accepted.xG6) {
						embedded.CGu = accepted.CGu;
						embedded.dGl = accepted.dGl;
						embedded.qGs = accepted.qGs;
						embedded.pGD = accepted.pGD;
						embedded.CG0 = accepted.CG0;
						embedded.VG9 = accepted.VG9;
						embedded.EGo = accepted.EGo;
						embedded.CGZ = accepted.CGZ;
						embedded.oGA = accepted.oGA;
						embedded.bGJ = accepted.bGJ;
						embedded.sG5 = accepted.sG5;
						embedded.uGk = accepted.uGk;
						embedded.iGF = accepted.iGF;
						embedded.LGG = accepted.LGG;
						embedded.RGw = accepted.RGw;
						embedded.GGO = accepted.GGO;
						embedded.EGj = accepted.EGj;
						embedded.pGi = accepted.pGi;
						embedded.UGd = accepted.UGd;
						embedded.tGm = accepted.tGm;
						embedded.LGe = accepted.LGe;
					} else {
						restricted = false;
					}
				} catch {}
			} else {
				// Without an accepted license, the license-derived fields are reset. Unless WGt
				// allows running unlicensed, an optional reminder timer and message are issued and
				// shutdown is requested.
				try {
					embedded.krR = false;
					embedded.VGn = MessageTokens.fUj;
					embedded.Vrx = false;
					embedded.JrH = false;
					embedded.TrL = false;
					embedded.tGb = false;
					embedded.YrM = false;
					embedded.Jrz = false;
					embedded.mrd = false;
					embedded.GGC = "";
					embedded.Ere = false;
					embedded.crS = StringPool.ResourceStrings.TvA(46534);
					embedded.drg = string.Empty;
					embedded.MrX = false;
					embedded.hGf = 0;
					embedded.wGP = false;
				} catch {}

				if (!embedded.WGt) {
					// The reminder first fires after TUa milliseconds and then every 30 seconds.
					if (LUf)
						ReminderTask.OiI = new System.Threading.Timer(new System.Threading.TimerCallback(new ReminderTask().sin), null, TUa, 30000);
					if (embedded.zG4) {
						string message = embedded.vGp;
						try {
							khi(Process.GetCurrentProcess().MainWindowHandle, false);
						} catch {}
						ShowMessage(message);
					}
					RequestShutdown();
					return null;
				}
			}

			// When restrictions remain and CGu is set, the other five restrictions are switched
			// off and given default values (28 days, 20 executions, 10 minutes, 60, one instance),
			// so CGu alone governs the outcome.
			try {
				if (restricted && embedded.CGu) {
					embedded.dGl = false;
					embedded.qGs = DateTime.Now;
					embedded.pGD = false;
					embedded.CG0 = 28;
					embedded.VG9 = false;
					embedded.EGo = 20;
					embedded.CGZ = false;
					embedded.oGA = 10;
					embedded.bGJ = false;
					embedded.sG5 = 60;
					embedded.uGk = false;
					embedded.iGF = 1;
				}
			} catch {}

			// With an accepted license the tier is 2 when still restricted without wGP, otherwise
			// 1. Without one, CGu reports the first reason found among pending request (8),
			// concurrency (5), invalid (6) and floating failure (floatingTier), else 4; otherwise
			// a restricted state reports 2.
			try {
				if (copied) {
					if (restricted && !embedded.wGP)
						ConfigStore.KTc().cYu((ProductTier)2);
					else
						ConfigStore.KTc().cYu((ProductTier)1);
				} else if (embedded.CGu) {
					if (requestPending)
						ConfigStore.KTc().cYu((ProductTier)8);
					else if (concurrencyRejected)
						ConfigStore.KTc().cYu((ProductTier)5);
					else if (invalidFound)
						ConfigStore.KTc().cYu((ProductTier)6);
					else if (floatingRejected)
						ConfigStore.KTc().cYu(floatingTier);
					else
						ConfigStore.KTc().cYu((ProductTier)4);
				} else if (restricted) {
					ConfigStore.KTc().cYu((ProductTier)2);
				} else {
					ConfigStore.KTc().cYu((ProductTier)0);
				}
				PublishActiveTier();
			} catch (Exception) {}

			// Publishes the restriction settings with usage counters at zero; the real counters
			// follow after the usage update below. N18 is filled from the accepted license
			// (through embedded.bGL, copied above) or else from the last parsed candidate.
			try {
				ConfigStore.KTc().T1J(embedded.CGu);
				ConfigStore.KTc().R1W(embedded.VG9);
				ConfigStore.KTc().Executions = embedded.EGo;
				ConfigStore.KTc().pYH(0);
				ConfigStore.KTc().hY7(embedded.dGl);
				ConfigStore.KTc().ExpirationDate = embedded.qGs;
				ConfigStore.KTc().FYw(embedded.pGD);
				ConfigStore.KTc().ExpirationDays = embedded.CG0;
				ConfigStore.KTc().iYg(0);
				ConfigStore.KTc().v1Q(embedded.bGJ);
				ConfigStore.KTc().GlobalTime = embedded.sG5;
				ConfigStore.KTc().U1D(0);
				ConfigStore.KTc().W1o(embedded.uGk);
				ConfigStore.KTc().Instances = embedded.iGF;
				ConfigStore.KTc().Q1b(embedded.CGZ);
				ConfigStore.KTc().Runtime = embedded.oGA;
				ConfigStore.KTc().N18().Clear();
				if (accepted != null) {
					IDictionaryEnumerator entries = embedded.bGL.GetEnumerator();
					while (entries.MoveNext())
						ConfigStore.KTc().N18().Add(entries.Key.ToString(), entries.Value.ToString());
				} else if (lastRead != null) {
					IDictionaryEnumerator entries = lastRead.bGL.GetEnumerator();
					while (entries.MoveNext())
						ConfigStore.KTc().N18().Add(entries.Key.ToString(), entries.Value.ToString());
				}
			} catch (Exception) {}

			try {
				ConfigStore.KTc().yYr(embedded.mrd);
				ConfigStore.KTc().LicenseServer = embedded.GGC;
				ConfigStore.KTc().FloatingLicense = embedded.Ere;
				ConfigStore.KTc().CY5(embedded.crS);
				ConfigStore.KTc().HardwareID = embedded.VGn;
				ConfigStore.KTc().M12(embedded.krR);
				ConfigStore.KTc().d1m(embedded.Vrx);
				ConfigStore.KTc().V1T(embedded.JrH);
				ConfigStore.KTc().q1G(embedded.TrL);
				ConfigStore.KTc().v14(embedded.tGb);
				ConfigStore.KTc().R1q(embedded.Jrz);
				ConfigStore.KTc().b1j(embedded.YrM);
				ConfigStore.KTc().V1R(embedded.hGf);
				ConfigStore.KTc().u1S(embedded.xG6);
				// The key is recomputed because SeedPrefix may have changed. Watchers left from an
				// earlier call receive the same calls used before each is replaced below.
				ComputeLicenseKey(true);
				if (BackgroundMonitor.wi4 != null)
					BackgroundMonitor.wi4.miv();
				if (PeriodicReporter.Lib != null)
					PeriodicReporter.Lib.PiP();
				if (RenewalWatcher.oiD != null)
					RenewalWatcher.oiD.Mif();
				if (ActivityWatcher.LiF != null)
					ActivityWatcher.LiF.ji5();
			} catch (Exception) {}

			if (!restricted) {
				CacheLicense(type);
				return new LicenseInstance(this, "");
			}

			// With CGu the license is granted here without advancing any usage counter; RGw is
			// shown when LGG is set and wGP is not.
			if (embedded.CGu) {
				if (embedded.LGG && !embedded.wGP)
					ShowMessage(embedded.RGw);
				CacheLicense(type);
				return new LicenseInstance(this, "");
			}

			// The count includes this process, so with iGF 1 a second copy makes it 2 and exceeds
			// the limit. The message is shown when XGU is set, with tUM replaced by the limit, and
			// the process stops only when wG3 is set.
			if (embedded.uGk) {
				try {
					string processName = Process.GetCurrentProcess().ProcessName;
					Process[] running = Process.GetProcessesByName(processName);
					if (running.Length > embedded.iGF) {
						if (embedded.XGU) {
							string message = embedded.zG7;
							message = message.Replace(MessageTokens.tUM, embedded.iGF.ToString());
							if (embedded.wG3) {
								try {
									khi(Process.GetCurrentProcess().MainWindowHandle, false);
								} catch {}
							}
							ShowMessage(message);
						}
						if (embedded.wG3) {
							RequestShutdown();
							return null;
						}
					}
				} catch {}
			}

			// With a non-empty SeedPrefix, state is reloaded from all five locations into one
			// reference under the key just recomputed.
			try {
				ComputeLicenseKey(true);
				if (SeedPrefix != null && SeedPrefix.Length > 0) {
					state = null;
					Yh3(ref state, MessageTokens.MUr, true);
					Ah8(ref state, type, null);
					Khv(ref state, MessageTokens.kUi, true);
					Yh3(ref state, MessageTokens.IUO, true);
					Khv(ref state, MessageTokens.sUm, true);
				}
				if (state == null)
					state = new UsageState();
			} catch {}

			// Or3 is raised on every validation that reaches this point; the loaders compare it to
			// pick the newest stored copy.
			try {
				state.Or3++;
			} catch {
				state.Or3 = 0ul;
			}

			// Days used (SrN) grow by the number of days since the last recorded date YrF. From
			// YrF March 1 to today March 4 adds 3, and a date earlier than YrF adds nothing.
			DateTime now = DateTime.Now;
			DateTime today = new DateTime(now.Year, now.Month, now.Day);
			if (embedded.pGD && today.CompareTo(state.YrF) > 0)
				state.SrN = state.SrN + Math.Abs(today.Subtract(state.YrF).Days);
			state.YrF = today;
			// Rrk only moves forward while dGl applies. With Rrk on March 10 and the clock set to
			// March 5, Rrk stays on March 10, so the expiry comparison below keeps the later date.
			if (!embedded.dGl || DateTime.Compare(today, state.Rrk) >= 0)
				state.Rrk = today;
			// urB counts runs, advanced once per call only while an execution limit is active.
			if (embedded.VG9)
				state.urB++;

			// Each enabled restriction adds to checksTotal and, when its limit is reached, to
			// checksExceeded. CGZ counts toward the total only under AGB and is never marked
			// exceeded here.
			int checksTotal = 0;
			int checksExceeded = 0;
			bool dateExpired = false;
			bool daysExpired = false;
			bool executionsExpired = false;
			bool globalExpired = false;
			try {
				if (embedded.CGZ && embedded.AGB)
					checksTotal++;
				// Limits are met as follows: global when yr2 reaches sG5, runs when urB passes EGo
				// (with EGo 20, on run 21), days when SrN passes CG0, and date when Rrk reaches
				// qGs.
				if (embedded.bGJ) {
					checksTotal++;
					if (state.yr2 >= embedded.sG5) {
						checksExceeded++;
						globalExpired = true;
					}
				}
				if (embedded.VG9) {
					checksTotal++;
					if (state.urB > embedded.EGo) {
						checksExceeded++;
						executionsExpired = true;
					}
				}
				if (embedded.pGD) {
					checksTotal++;
					if (state.SrN > embedded.CG0) {
						checksExceeded++;
						daysExpired = true;
					}
				}
				if (embedded.dGl) {
					checksTotal++;
					if (state.Rrk >= embedded.qGs) {
						checksExceeded++;
						dateExpired = true;
					}
				}
			} catch {}

			// Once runs pass the limit by more than one (with EGo 20, from urB 22), the expired
			// tier is reported here. With wG3, urB is lowered again, so the saved counter does not
			// grow on these runs.
			try {
				if (embedded.VG9 && executionsExpired && state.urB > embedded.EGo + 1
					&& ((embedded.AGB && checksTotal == checksExceeded) || (!embedded.AGB && checksExceeded > 0))) {
					if (embedded.wGP)
						ConfigStore.KTc().cYu((ProductTier)12);
					else
						ConfigStore.KTc().cYu((ProductTier)3);
					PublishActiveTier();
					if (embedded.wG3)
						state.urB--;
				}
				// Counters are published and state saved before any expiry message or shutdown.
				ConfigStore.KTc().pYH(state.urB);
				ConfigStore.KTc().iYg(state.SrN);
				ConfigStore.KTc().U1D(state.yr2);
				Yh4(ref state, type, true, null);
			} catch {}

			// Fills the status message with the expiry date, the current time, and used, limit and
			// remaining values for days, runs and the global count. Remaining values are clamped
			// at 0, so 25 runs against a limit of 20 shows 0 left.
			try {
				if (embedded.LGG && !embedded.wGP) {
					string message = embedded.RGw;
					message = message.Replace(MessageTokens.pUX, embedded.qGs.ToString());
					message = message.Replace(MessageTokens.nUR, DateTime.Now.ToString());
					int daysLeft = embedded.CG0 - state.SrN;
					if (daysLeft < 0)
						daysLeft = 0;
					message = message.Replace(MessageTokens.RUd, state.SrN.ToString());
					message = message.Replace(MessageTokens.cUg, embedded.CG0.ToString());
					message = message.Replace(MessageTokens.BUe, daysLeft.ToString());
					int runsLeft = embedded.EGo - state.urB;
					if (runsLeft < 0)
						runsLeft = 0;
					message = message.Replace(MessageTokens.IUL, state.urB.ToString());
					message = message.Replace(MessageTokens.CUx, embedded.EGo.ToString());
					message = message.Replace(MessageTokens.yUH, runsLeft.ToString());
					int globalLeft = embedded.sG5 - state.yr2;
					if (globalLeft < 0)
						globalLeft = 0;
					message = message.Replace(MessageTokens.WUz, state.yr2.ToString());
					message = message.Replace(MessageTokens.TrW, embedded.sG5.ToString());
					message = message.Replace(MessageTokens.PUS, globalLeft.ToString());
					ShowMessage(message);
				}
			} catch {}

			// Under AGB every enabled check must be exceeded; otherwise one is enough. With AGB
			// and no checks enabled, 0 <= 0 makes expired true, but no branch below matches and
			// the license is granted; only the first matching reason (date, days, runs, global) is
			// reported.
			bool expired = embedded.AGB ? checksTotal <= checksExceeded : checksExceeded > 0;
			if (expired) {
				if (dateExpired) {
					// ReportExpiry returns true only after requesting shutdown; otherwise
					// execution falls through and the license is still granted.
					if (ReportExpiry(embedded, embedded.JGK, () => embedded.yG1
						.Replace(MessageTokens.pUX, embedded.qGs.ToString())
						.Replace(MessageTokens.nUR, DateTime.Now.ToString())))
						return null;
				} else if (daysExpired) {
					if (ReportExpiry(embedded, embedded.DG8, () => {
						int left = embedded.CG0 - state.SrN;
						if (left < 0)
							left = 0;
						return embedded.HGY
							.Replace(MessageTokens.RUd, state.SrN.ToString())
							.Replace(MessageTokens.cUg, embedded.CG0.ToString())
							.Replace(MessageTokens.BUe, left.ToString());
					}))
						return null;
				} else if (executionsExpired) {
					if (ReportExpiry(embedded, embedded.qGv, () => {
						int left = embedded.EGo - state.urB;
						if (left < 0)
							left = 0;
						return embedded.VGT
							.Replace(MessageTokens.IUL, state.urB.ToString())
							.Replace(MessageTokens.CUx, embedded.EGo.ToString())
							.Replace(MessageTokens.yUH, left.ToString());
					}))
						return null;
				} else if (globalExpired) {
					if (ReportExpiry(embedded, embedded.uGr, () => {
						int left = embedded.sG5 - state.yr2;
						if (left < 0)
							left = 0;
						return embedded.gGq
							.Replace(MessageTokens.WUz, state.yr2.ToString())
							.Replace(MessageTokens.TrW, embedded.sG5.ToString())
							.Replace(MessageTokens.PUS, left.ToString());
					}))
						return null;
				}
			} else {
				// Watchers are started as needed, all sharing one counters object, and any earlier
				// instance first receives its teardown-side call. The global, date and days
				// watchers tick every 60 seconds; the periodic reporter ticks every oGA minutes,
				// so 10 gives 600000 ms.
				UsageCounters counters = new UsageCounters();
				counters.QOz = checksTotal;
				counters.tiW = checksExceeded;

				if (embedded.bGJ) {
					if (BackgroundMonitor.wi4 != null)
						BackgroundMonitor.wi4.miv();
					BackgroundMonitor.wi4 = new BackgroundMonitor(embedded, state, type, h4L, d4x);
					BackgroundMonitor.wi4.jiO = counters;
					BackgroundMonitor.wi4.ziU = new System.Threading.Timer(new System.Threading.TimerCallback(BackgroundMonitor.wi4.wih), null, 60000, 60000);
				} else if (BackgroundMonitor.wi4 != null) {
					BackgroundMonitor.wi4.miv();
				}

				if (embedded.CGZ) {
					if (PeriodicReporter.Lib != null)
						PeriodicReporter.Lib.PiP();
					PeriodicReporter.Lib = new PeriodicReporter(embedded, type.Assembly);
					PeriodicReporter.Lib.hiy = counters;
					PeriodicReporter.Lib.Pi6 = new System.Threading.Timer(new System.Threading.TimerCallback(PeriodicReporter.Lib.xiE), null, embedded.oGA * 60000, embedded.oGA * 60000);
				} else if (PeriodicReporter.Lib != null) {
					PeriodicReporter.Lib.PiP();
				}

				try {
					if (embedded.dGl && !dateExpired) {
						if (RenewalWatcher.oiD != null)
							RenewalWatcher.oiD.Mif();
						RenewalWatcher.oiD = new RenewalWatcher(embedded, state, type, h4L, d4x);
						RenewalWatcher.oiD.Jil = counters;
						RenewalWatcher.oiD.ni0 = new System.Threading.Timer(new System.Threading.TimerCallback(RenewalWatcher.oiD.Ria), null, 60000, 60000);
					}
					if (embedded.pGD && !daysExpired) {
						if (ActivityWatcher.LiF != null)
							ActivityWatcher.LiF.ji5();
						ActivityWatcher.LiF = new ActivityWatcher(embedded, state, type, h4L, d4x);
						ActivityWatcher.LiF.riN = counters;
						ActivityWatcher.LiF.aiu = new System.Threading.Timer(new System.Threading.TimerCallback(ActivityWatcher.LiF.Rik), null, 60000, 60000);
					}
				} catch {}
			}

			CacheLicense(type);
			return new LicenseInstance(this, "");
		}

		/// <summary>
		/// Turns a metadata token into a Type through the handle resolver; every caller in this
		/// class passes a fixed token.
		/// </summary>
		private static Type ResolveToken(int token) {
			return Type.GetTypeFromHandle(MetadataHandleResolver.GetTypeHandle(token));
		}

		/// <summary>
		/// Marks the type's assembly as licensed for the fast path at the top of ValidateLicense by
		/// storing a true flag and a fresh LicenseInstance.
		/// </summary>
		private void CacheLicense(Type type) {
			J47[type.Assembly.FullName] = true;
			b4q[type.Assembly.FullName] = new LicenseInstance(this, "");
		}

		/// <summary>
		/// Calls xh1 with vhT() and 1 and swallows any exception, so callers always reach their own
		/// return null.
		/// </summary>
		private void RequestShutdown() {
			try {
				xh1(vhT(), 1);
			} catch {}
		}

		/// <summary>
		/// External sources (saved key, assembly resources) report through BYN; license files on
		/// disk report through IY8.
		/// </summary>
		private static void ReportTier(bool external, ProductTier tier) {
			if (external)
				ConfigStore.KTc().BYN(tier);
			else
				ConfigStore.KTc().IY8(tier);
		}

		/// <summary>
		/// Re-sends the current tier WYF on the channel matching the location set by AdoptLicense;
		/// with the Inbuilt location nothing is sent.
		/// </summary>
		private static void PublishActiveTier() {
			if (ConfigStore.KTc().hYv() == ResourceLocation.HDD)
				ConfigStore.KTc().IY8(ConfigStore.KTc().WYF());
			if (ConfigStore.KTc().hYv() == ResourceLocation.ExternalAssembly)
				ConfigStore.KTc().BYN(ConfigStore.KTc().WYF());
		}

		/// <summary>
		/// Decrypts in CBC mode with the algorithm from Cvs and the h4L and d4x fields. Input that
		/// is not valid ciphertext can make FlushFinalBlock throw, and every caller wraps this in a
		/// try and treats a throw as no data.
		/// </summary>
		private byte[] Decrypt(byte[] data) {
			SymmetricAlgorithm algorithm = StringPool.ResourceStrings.Cvs();
			algorithm.Mode = CipherMode.CBC;
			ICryptoTransform decryptor = algorithm.CreateDecryptor(h4L, d4x);
			MemoryStream buffer = new MemoryStream();
			CryptoStream stream = new CryptoStream(buffer, decryptor, CryptoStreamMode.Write);
			stream.Write(data, 0, data.Length);
			stream.FlushFinalBlock();
			byte[] result = buffer.ToArray();
			buffer.Close();
			stream.Close();
			return result;
		}

		/// <summary>
		/// Applies the candidate rules in order. Trj switches off the concurrency check (krR) at
		/// runtime, and that change is later published; with krR, ehN must succeed or tier 5 is
		/// reported. With a context, runtime needs wrc and design time needs rrw, and nGy always
		/// rejects; concurrencyRejected is only ever set, never cleared.
		/// </summary>
		private bool AcceptCandidate(LicenseData candidate, LicenseContext context, bool external, ref bool concurrencyRejected) {
			bool valid = true;
			if (candidate.Trj && context != null && context.UsageMode == LicenseUsageMode.Runtime)
				candidate.krR = false;
			if (candidate.krR) {
				bool ignored = false;
				if (!ehN(candidate.hGf, candidate, ref ignored, ref ignored, ref ignored, ref ignored, ref ignored, ref ignored)) {
					ReportTier(external, (ProductTier)5);
					concurrencyRejected = true;
					valid = false;
				}
			}
			if (valid && context != null) {
				if (context.UsageMode == LicenseUsageMode.Runtime && !candidate.wrc) {
					ReportTier(external, (ProductTier)0);
					valid = false;
				}
				if (context.UsageMode == LicenseUsageMode.Designtime && !candidate.rrw) {
					ReportTier(external, (ProductTier)0);
					valid = false;
				}
			}
			if (candidate.nGy)
				valid = false;
			return valid;
		}

		/// <summary>
		/// Returns true unless a bGL entry with a recognised key disagrees; unknown keys are
		/// ignored and an empty table passes. The pU1 value, cut at the first extension string,
		/// must be a prefix of the value read from the anchor assembly; every other key must equal
		/// what yhG reads from the given assembly for its token.
		/// </summary>
		private bool MeetsRequirements(LicenseData license, Assembly assembly) {
			bool matches = true;
			string extension = StringPool.ResourceStrings.TvA(46452);
			IDictionaryEnumerator entries = license.bGL.GetEnumerator();
			while (entries.MoveNext()) {
				string key = entries.Key.ToString();
				string value = entries.Value.ToString();
				if (key == MessageTokens.pU1) {
					string owner = yhG(ResolveToken(33554879).Assembly, ResolveToken(16777411));
					if (value.Contains(extension))
						value = value.Substring(0, value.IndexOf(extension));
					if (owner.IndexOf(value) != 0)
						matches = false;
				} else if (key == MessageTokens.GUT) {
					if (yhG(assembly, ResolveToken(16777235)) != value)
						matches = false;
				} else if (key == MessageTokens.nUp) {
					if (yhG(assembly, ResolveToken(16777231)) != value)
						matches = false;
				} else if (key == MessageTokens.eU7) {
					if (yhG(assembly, ResolveToken(16777229)) != value)
						matches = false;
				} else if (key == MessageTokens.YUq) {
					if (yhG(assembly, ResolveToken(16777230)) != value)
						matches = false;
				} else if (key == MessageTokens.uUc) {
					if (yhG(assembly, ResolveToken(16777227)) != value)
						matches = false;
				} else if (key == MessageTokens.pUw) {
					if (yhG(assembly, ResolveToken(16777225)) != value)
						matches = false;
				} else if (key == MessageTokens.DUY) {
					if (yhG(assembly, ResolveToken(16777291)) != value)
						matches = false;
				}
			}
			return matches;
		}

		/// <summary>
		/// Passes when any loaded assembly meets the requirements, so a license bound to one
		/// assembly is accepted as long as that assembly is loaded in the domain.
		/// </summary>
		private bool MatchesLoadedAssemblies(LicenseData license) {
			Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
			for (int i = 0; i < loaded.Length; i++) {
				if (MeetsRequirements(license, loaded[i]))
					return true;
			}
			return false;
		}

		/// <summary>
		/// MrX selects the server-based check rhF, which does not receive the payload; otherwise
		/// Hh5 checks the payload itself. tier starts at 0 and holds the failure tier the chosen
		/// check sets.
		/// </summary>
		private bool PassesFloatingCheck(LicenseData candidate, byte[] payload, LicenseData reference, out ProductTier tier) {
			tier = (ProductTier)0;
			if (candidate.MrX) {
				string server = "";
				return rhF(h4L, d4x, candidate, reference, ref tier, false, true, out server, SecurityMode.None, null);
			}
			return Hh5(h4L, d4x, payload, candidate, reference, ref tier, false);
		}

		/// <summary>
		/// Skips the online check only when oGV is set, the last attempt did not fail (RrK false),
		/// and fewer than cGQ days have passed since Xru. With cGQ 28 and a confirmation 10 days
		/// ago it is not due; because the elapsed time is absolute, a clock set 30 days back also
		/// makes it due.
		/// </summary>
		private static bool OnlineCheckDue(LicenseData license, UsageState state) {
			if (license.oGV && !state.RrK) {
				TimeSpan elapsed = DateTime.Now - state.Xru;
				if (Math.Abs(elapsed.TotalDays) < license.cGQ)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Sends a 16-byte random nonce followed by the payload through xGH and decrypts the reply.
		/// The reply is accepted only when reference.qrU passes, the body echoes the nonce in its
		/// first 16 bytes, and byte 16 is non-zero. Success stores the time in Xru and clears RrK;
		/// any failure sets RrK so the next call checks online again regardless of cGQ.
		/// </summary>
		private bool ConfirmOnline(LicenseData license, byte[] payload, LicenseData reference, UsageState state) {
			try {
				LicenseDecryptor exchange = new LicenseDecryptor(license.GGC);
				byte[] nonce = new byte[16];
				using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider()) {
					random.GetBytes(nonce);
				}
				byte[] challenge = new byte[payload.Length + 16];
				Array.Copy(nonce, 0, challenge, 0, nonce.Length);
				Array.Copy(payload, 0, challenge, nonce.Length, payload.Length);
				byte[] response = Decrypt(exchange.xGH(challenge));
				if (reference.qrU(response)) {
					MemoryStream responseStream = new MemoryStream(response);
					BinaryReader responseReader = new BinaryReader(responseStream);
					responseStream.Position = 0L;
					// The reply uses the same layout as imported license bytes: a 32-bit header
					// length, the header, then the body holding the echo.
					byte[] header = responseReader.ReadBytes(responseReader.ReadInt32());
					byte[] echo = responseReader.ReadBytes((int)(responseStream.Length - 4L - header.Length));
					responseReader.Close();
					if (Convert.ToBase64String(challenge, 0, 16) == Convert.ToBase64String(echo, 0, 16) && echo[16] != 0) {
						state.Xru = DateTime.Now;
						state.RrK = false;
						return true;
					}
				}
			} catch (Exception) {}
			state.RrK = true;
			return false;
		}

		/// <summary>
		/// Sets SeedPrefix from the license (IGE when KGW is set, else r4M), keeps the payload in
		/// g4j, reports tier 0 on the source's channel and records where the license came from.
		/// </summary>
		private void AdoptLicense(LicenseData license, byte[] payload, bool external) {
			SeedPrefix = license.KGW ? license.IGE : r4M;
			if (payload != null)
				g4j = payload;
			ReportTier(external, (ProductTier)0);
			ConfigStore.KTc().LYh(external ? ResourceLocation.ExternalAssembly : ResourceLocation.HDD);
		}

		/// <summary>
		/// Reports tier 12 when wGP is set and 3 otherwise, then publishes it; the message delegate
		/// runs only when notify is set. Returns true only when wG3 is set and shutdown was
		/// requested, telling the caller to return null; an exception also yields false.
		/// </summary>
		private bool ReportExpiry(LicenseData license, bool notify, Func<string> buildMessage) {
			try {
				if (license.wGP)
					ConfigStore.KTc().cYu((ProductTier)12);
				else
					ConfigStore.KTc().cYu((ProductTier)3);
				PublishActiveTier();
				if (notify) {
					string message = buildMessage();
					if (license.wG3) {
						try {
							khi(Process.GetCurrentProcess().MainWindowHandle, false);
						} catch {}
					}
					ShowMessage(message);
				}
				if (license.wG3) {
					RequestShutdown();
					return true;
				}
			} catch {}
			return false;
		}
	}
}
