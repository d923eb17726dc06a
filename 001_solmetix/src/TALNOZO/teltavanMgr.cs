/*
 * Gets and keeps licence state for the jBN licence provider. o3y and F3C ask a licence server for
 * a floating seat: o3y over an HttpLicenseChannel and F3C through a uBH client. Each request
 * carries 8 fresh random bytes, and the reply is passed to w3h along with them. On success a
 * periodic timer starts on a LicenseServerMonitor or NetworkLicenseSession; on failure the ref
 * level is set and, unless suppressed, CheckHost (seats full) or CheckLicEx (error) shows a
 * message. M3n matches the stored 29-character host id against this machine's ids within a
 * tolerance. p3G reads cached ids from the config copy with the highest dPP, or recomputes them
 * and has g3x write them to several places; static flags keep its one-time registrations from
 * repeating.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Diagnostics;
using FeatureDef = TALNOZO.jBN.CBc;
using PrcCfg = TALNOZO.jBN.iBq;
using LevelsIS = LeN.XeU;


namespace TALNOZO
{
	/// <summary>
	/// This is an internal class used for TELTAVAN. It is not for customer use.
	/// </summary>
    internal partial class jBN : LicenseProvider
	{
		#region "Private Dec"
		/// <summary>
		/// Shows the licence error message of svGl (Bmz) when jmX is set. With zmP but no
		/// jmX, the final G3e call still runs, but without the delayed exit timer or the
		/// message.
		/// </summary>
		private static void CheckLicEx(FeatureDef svGl)
		{
			if (svGl.jmX) {
				string chkMsg = svGl.Bmz;
				if (svGl.zmP) {
					if (Yws) {
						// The exit timer is created only when Yws is set and is started before the
						// message is shown. Its first tick comes after IwJ milliseconds and later
						// ticks every 30 seconds.
						ExitTimer.Timer = new Timer(new TimerCallback(new ExitTimer().OnTimer), null, IwJ, 30000);
					}
					try {
						if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
						{
							// The f3S call runs only on Windows. Any exception from it is
							// swallowed, so the message below is still shown.
							f3S(Process.GetCurrentProcess().MainWindowHandle, false);
						}
					} catch {
					}
				}
				ShowMessage(chkMsg);
			}
			if (svGl.zmP) {
				try {
					// Exceptions from G3e are swallowed, so this method never throws from this
					// step.
					G3e(i3f(), 1); 
				} catch {
				}
			}
		}

		/// <summary>
		/// Same flow as CheckLicEx, driven by am8 and Vmv; the validators call it
		/// when the licence is full.
		/// </summary>
		private static void CheckHost(FeatureDef svGl)
		{
			if (svGl.am8) {
                string chkMsg = svGl.Vmv;
				if (svGl.zmP) {
					if (Yws) {
						// Same exit-timer setup as in CheckLicEx, including the Yws gate and the
						// 30-second period.
						ExitTimer.Timer = new Timer(new TimerCallback(new ExitTimer().OnTimer), null, IwJ, 30000);
					}
					try {
						if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
						{
							f3S(Process.GetCurrentProcess().MainWindowHandle, false);
						}
					} catch {
					}
				}
				ShowMessage(chkMsg);
			}
			if (svGl.zmP) {
				try {
					G3e(i3f(), 1); 
				} catch {
				}
			}
		}

		/// <summary>
		/// Returns true only when every step succeeds: a non-empty reply whose byte 0 is not 1
		/// decrypts, passes def2.yPO, has a feature block starting with 0, and w3h accepts it. Any
		/// running LicenseServerMonitor is then replaced. Every other outcome sets i to flFull or
		/// err and returns false. noMsgFlo true suppresses the messages. privK and iv are the key
		/// and IV used to decrypt the reply.
		/// </summary>
		internal static bool o3y(byte[] privK, byte[] iv, byte[] data, FeatureDef def1, FeatureDef def2, ref LevelsIS i, bool noMsgFlo)
        {
            byte[] tmpBts;
            ulong genHdl;
            byte[] encMachineName;
            string hostLock;
            byte[] tempBts;
            byte[] response;
            byte[] decrypted;

            try
            {
                RandomNumberGenerator rndHld = RandomNumberGenerator.Create();
                tmpBts = new byte[8];
                rndHld.GetBytes(tmpBts);
                // genHdl is the same 8 random bytes read as a number and is given to the monitor.
                // tmpBts itself is kept so it can be passed to w3h with the reply.
                genHdl = BitConverter.ToUInt64(tmpBts, 0);
                encMachineName = Encoding.Unicode.GetBytes(G3a(true, true, true, true, true, true, true));
                hostLock = _HostLock();
                // A non-empty host lock other than EBv.bWv (the default id) replaces the computed
                // host name in the request.
                if (hostLock != null) {
                    if (hostLock.Length > 0) {
                        if (hostLock != EBv.bWv) {
                            encMachineName = Encoding.Unicode.GetBytes(hostLock);
                        }
                    }
                }
                byte[] tmpdat = BitConverter.GetBytes(data.Length);
                // Request layout: byte 0 is 0, bytes 1-8 the random bytes, byte 9 the host id
                // length, bytes 10-13 the data length, then the host id, then data. Example: a
                // 29-character id (58 UTF-16 bytes) and 100 data bytes give 14 + 58 + 100 = 172
                // bytes. An id longer than 255 bytes makes Convert.ToByte throw, which ends as
                // err.
                tempBts = new byte[14 + encMachineName.Length + data.Length];
                tempBts[0] = 0;
                Array.Copy(tmpBts, 0, tempBts, 1, 8);
                tempBts[9] = Convert.ToByte(encMachineName.Length);
                Array.Copy(tmpdat, 0, tempBts, 10, 4);
                Array.Copy(encMachineName, 0, tempBts, 14, encMachineName.Length);
                Array.Copy(data, 0, tempBts, 14 + encMachineName.Length, data.Length);
                HttpLicenseChannel channel = new HttpLicenseChannel(def1.dm9);
                response = channel.Send(tempBts);

                // A first reply byte of 1 means the seats are full. It is tested on the raw reply,
                // before any decryption.
                if (response != null && response.Length != 0 && response[0] == 1) {
                    // Floating License is full
                    i = LevelsIS.flFull;
                    if (!noMsgFlo) {
                        CheckHost(def2);
                    }
                    return false;
                } else if (response == null || response.Length == 0) {
                    // Error
                    i = LevelsIS.err;
                    if (!noMsgFlo) {
                        CheckLicEx(def2);
                    }
                    return false;
                }

                // CBC decryption with privK and iv. A reply that does not decrypt or unpad throws
                // inside the try and ends as err.
                SymmetricAlgorithm algorithm = oBd.YBA.MbI();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(privK, iv);
                MemoryStream msOut = new MemoryStream();
                CryptoStream cs = new CryptoStream(msOut, decryptor, CryptoStreamMode.Write);
                cs.Write(response, 0, response.Length);
                cs.FlushFinalBlock();
                decrypted = msOut.ToArray();
                msOut.Close();
                cs.Close();

                if (def2.yPO(decrypted)) {
                    MemoryStream msIn = new MemoryStream(decrypted);
                    BinaryReader br = new BinaryReader(msIn);
                    msIn.Position = 0;
                    // Decrypted layout: an Int32 length, that many bytes (not used here), then
                    // everything else as ftrDta.
                    int combLen = br.ReadInt32();
                    byte[] fileModsCustomFeatures = br.ReadBytes(combLen);
                    byte[] ftrDta = br.ReadBytes((int)(msIn.Length - 4 - fileModsCustomFeatures.Length));
                    br.Close();

                    // A feature block whose first byte is not 0 is reported as full, not as an
                    // error.
                    if (ftrDta.Length != 0 && ftrDta[0] == 0)
                    {
                        if (w3h(tmpBts, ftrDta, 0, 1, 8))
                        {
                            // Granted layout: bytes 9-24 are the session GUID, 25-28 the port and
                            // 29-32 the check interval in seconds. A block shorter than 33 bytes
                            // makes ToInt32 throw, which ends as err.
                            byte[] guid = new byte[16];
                            Array.Copy(ftrDta, 9, guid, 0, 16);
                            Guid newGuid = new Guid(guid);
                            int port = BitConverter.ToInt32(ftrDta, 25);
                            int time = BitConverter.ToInt32(ftrDta, 29);
                            // Only one monitor is kept: the running one is stopped before the new
                            // instance takes its place.
                            if (LicenseServerMonitor.Instance != null) {
                                LicenseServerMonitor.Instance.Stop();
                            }
                            LicenseServerMonitor.Instance = new LicenseServerMonitor(genHdl, encMachineName, newGuid, port, def1.dm9, time, def2);
                            // The interval is converted to milliseconds for both the first tick
                            // and the period. Example: time 60 checks after 60 s and then every 60
                            // s.
                            LicenseServerMonitor.Instance.Timer = new Timer(new TimerCallback(LicenseServerMonitor.Instance.OnTimer), null, time * 1000, time * 1000);
                            return true;
                        }
                        // Fake File
                        i = LevelsIS.err;
                        if (!noMsgFlo) {
                            CheckLicEx(def2);
                        }
                        return false;
                    }
                    i = LevelsIS.flFull;
                    if (!noMsgFlo) {
                        CheckHost(def2);
                    }
                    return false;
                } else {
                    i = LevelsIS.err;
                    if (!noMsgFlo)
                    {
                        CheckLicEx(def2);
                    }
                    return false;
                }
            }
            catch (Exception)
            {
            }
            // Fake File
            i = LevelsIS.err;
            // Only the catch reaches this point, because every path inside the try returns. Any
            // exception therefore ends as err.
            if (!noMsgFlo) {
                CheckLicEx(def2);
            }
            return false;
        }

        /// <summary>
        /// Registered once on ProcessExit by F3C. It passes true to NetworkLicenseSession.CheckAll,
        /// and its failures are swallowed while the process exits.
        /// </summary>
        private static void OnExit(object sender, EventArgs e)
        {
            try
            {
                NetworkLicenseSession.CheckAll(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Like o3y, but it talks to ServerInfo host and port from def1.fmg through uBH and does
        /// not decrypt the reply; FeatureDef.jPq checks it instead. On success the new
        /// NetworkLicenseSession is registered and its Id is returned in sessionId. sessionId stays
        /// "" on every failure.
        /// </summary>
        internal static bool F3C(byte[] privK, byte[] iv, FeatureDef def1, FeatureDef def2, ref LevelsIS i, bool noMsgFlo, bool stopExisting, out string sessionId, NetworkCredential credential)
        {
            sessionId = "";
            try
            {
                // stateFlag2 limits the ProcessExit hookup to the first call. It happens before
                // any request, so even a failed attempt registers OnExit.
                if (!stateFlag2)
                {
                    stateFlag2 = true;
                    AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnExit);
                }
                RandomNumberGenerator rndHld = RandomNumberGenerator.Create();
                byte[] tmpBts = new byte[8];
                rndHld.GetBytes(tmpBts);
                ulong genHdl = BitConverter.ToUInt64(tmpBts, 0);
                byte[] encHostId = Encoding.Unicode.GetBytes(G3a(true, true, true, true, true, true, true));
                string hostLock = _HostLock();
                if (hostLock != null && hostLock.Length > 0 && hostLock != EBv.bWv) {
                    encHostId = Encoding.Unicode.GetBytes(hostLock);
                }
                byte[] encMachineName = Encoding.Unicode.GetBytes(Environment.MachineName);
                // Request layout: byte 0 is 0, bytes 1-8 the random bytes, byte 9 the host id
                // length, the host id, one byte with the machine name length, then the machine
                // name. Example: a 58-byte id and machine name "PC1" (6 bytes) give 11 + 58 + 6 =
                // 75 bytes. Either length above 255 throws and ends as err.
                byte[] tempBts = new byte[11 + encHostId.Length + encMachineName.Length];
                tempBts[0] = 0;
                Array.Copy(tmpBts, 0, tempBts, 1, 8);
                tempBts[9] = Convert.ToByte(encHostId.Length);
                Array.Copy(encHostId, 0, tempBts, 10, encHostId.Length);
                tempBts[10 + encHostId.Length] = Convert.ToByte(encMachineName.Length);
                Array.Copy(encMachineName, 0, tempBts, 11 + encHostId.Length, encMachineName.Length);
                uBH client = new uBH(ServerInfo.GetHost(def1.fmg), ServerInfo.GetPort(def1.fmg));
                client.Connect();
                // The connected client is handed to the session on success, so the session keeps
                // using the same connection.
                byte[] response = client.fwm(tempBts, 13);

                if (response != null && response.Length != 0 && response[0] == 1) {
                    // Floating License is full
                    i = LevelsIS.flFull;
                    if (!noMsgFlo) {
                        CheckHost(def2);
                    }
                    return false;
                }
                if (response == null || response.Length == 0) {
                    // Error
                    i = LevelsIS.err;
                    if (!noMsgFlo) {
                        CheckLicEx(def2);
                    }
                    return false;
                }

                // The unencrypted reply uses the same Int32-length-prefixed layout and feature
                // block offsets as in o3y.
                if (FeatureDef.jPq(response)) {
                    MemoryStream msIn = new MemoryStream(response);
                    BinaryReader br = new BinaryReader(msIn);
                    msIn.Position = 0;
                    int combLen = br.ReadInt32();
                    byte[] fileModsCustomFeatures = br.ReadBytes(combLen);
                    byte[] ftrDta = br.ReadBytes((int)(msIn.Length - 4 - fileModsCustomFeatures.Length));
                    br.Close();

                    if (ftrDta.Length != 0 && ftrDta[0] == 0)
                    {
                        if (w3h(tmpBts, ftrDta, 0, 1, 8))
                        {
                            byte[] guid = new byte[16];
                            Array.Copy(ftrDta, 9, guid, 0, 16);
                            Guid newGuid = new Guid(guid);
                            int port = BitConverter.ToInt32(ftrDta, 25);
                            int time = BitConverter.ToInt32(ftrDta, 29);
                            // Existing sessions are stopped only after a new seat is granted, so a
                            // failed request leaves them running.
                            if (stopExisting) {
                                NetworkLicenseSession.StopAll();
                            }
                            NetworkLicenseSession session = new NetworkLicenseSession(genHdl, encHostId, newGuid, port, def1.fmg, time, def2, client);
                            session.Name = def1.fmg;
                            session.Credential = credential;
                            // The session is added under its Id before its timer starts.
                            // session.Check then runs every time seconds.
                            NetworkLicenseSession.Add(session.Id, session);
                            session.Timer = new Timer(new TimerCallback(session.Check), null, time * 1000, time * 1000);
                            sessionId = session.Id;
                            return true;
                        }
                        // Fake File
                        i = LevelsIS.err;
                        if (!noMsgFlo) {
                            CheckLicEx(def2);
                        }
                        return false;
                    }
                    i = LevelsIS.flFull;
                    if (!noMsgFlo) {
                        CheckHost(def2);
                    }
                    return false;
                }
                i = LevelsIS.err;
                if (!noMsgFlo) {
                    CheckLicEx(def2);
                }
                return false;
            }
            catch (Exception)
            {
                // Any exception, including a failed connect or a short reply, is reported as err.
                i = LevelsIS.err;
                if (!noMsgFlo) {
                    CheckLicEx(def2);
                }
                return false;
            }
        }

        /// <summary>
        /// Has the BackgroundWorker DoWork signature, so a forced p3G can run on a worker thread.
        /// </summary>
        private static void RegisterOfflineCallback(object sender, DoWorkEventArgs e)
        {
            p3G(true);
        }

        internal static void p3G(bool force)
        {
            // Runs once per process unless forced; stateFlag1 is set before the work, so a repeat
            // call made meanwhile is skipped.
            if (!stateFlag1 || force)
            {
                stateFlag1 = true;
                string groupName = "";
                bool flag = false;
                PrcCfg currentBestCfg = null;
                try
                {
                    // T3u(false) supplies the file name used by every loader below and by the save
                    // through g3x.
                    groupName = T3u(false);
                    // Each loader keeps whichever config has the higher dPP; on a tie the one
                    // loaded first stays.
                    LoadCfg(ref currentBestCfg, null, groupName);
                    r3r(ref currentBestCfg, typeof(jBN), groupName);
                    LoadCfgFromCommon(ref currentBestCfg, null, groupName);
                    // A forced run never reuses stored ids, so it always recomputes and saves
                    // them. company (the stored ids) must hold three backslash-separated parts;
                    // fewer throw, are caught, and leave flag false.
                    if (!force && currentBestCfg != null && currentBestCfg.company != null && currentBestCfg.company.Length > 0)
                    {
                        string[] array = currentBestCfg.company.Split(new char[1] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                        TxK = array[0].Trim();
                        LxB = array[1].Trim();
                        cxv = array[2].Trim();
                        // extra holds base64 of UTF-16 text, the same form written below. If this
                        // or the split fails, ids already assigned are overwritten by the
                        // recompute because flag stays false.
                        exz = Encoding.Unicode.GetString(Convert.FromBase64String(currentBestCfg.extra));
                        flag = true;
                    }
                }
                catch
                {
                }
                // When L3q() equals Fxw, the stored ids are discarded even though they were read.
                if (L3q() == Fxw)
                {
                    flag = false;
                }
                if (!flag)
                {
                    // TxK, LxB and cxv come from M3p, S3N and G3a, the same builders M3n uses for
                    // the tertiary, secondary and primary ids. Here the last argument is false.
                    TxK = M3p(true, true, true, true, true, true, false);
                    LxB = S3N(true, true, true, true, true, true, false);
                    cxv = G3a(true, true, true, true, true, true, false);
                    // exz takes the first non-empty value of Pwy, Bwb and Swc. If all three are
                    // empty, it keeps whatever value it had before.
                    if (Pwy != null && Pwy.Length > 0)
                    {
                        exz = Pwy;
                    }
                    else if (Bwb != null && Bwb.Length > 0)
                    {
                        exz = Bwb;
                    }
                    else if (Swc != null && Swc.Length > 0)
                    {
                        exz = Swc;
                    }
                    if (currentBestCfg == null)
                    {
                        currentBestCfg = new PrcCfg();
                    }
                    // Stored as "TxK\LxB\cxv", the form the split above reads back.
                    currentBestCfg.company = TxK + "\\" + LxB + "\\" + cxv;
                    currentBestCfg.extra = Convert.ToBase64String(Encoding.Unicode.GetBytes(exz));
                    g3x(ref currentBestCfg, typeof(jBN), false, groupName);
                }
                // Under stateLock, the shutdown timer and the OnClose handler are set up at most
                // once (stateFlag4), and only on an unforced run that reused stored ids.
                lock (stateLock)
                {
                    if (!force && flag && !stateFlag4)
                    {
                        stateFlag4 = true;
                        // ShutdownTimer.OnTimer first runs after 500 ms and then every 500 ms.
                        ShutdownTimer.Timer = new Timer(new TimerCallback(ShutdownTimer.OnTimer), null, 500, 500);
                        LgcMgr.OnClose += new LgcMgr.CloseHandler(AppClosing);
                    }
                }
            }
        }

        /// <summary>
        /// Only the first call sets MwQ and unsubscribes. Removing a new delegate works because
        /// delegates to the same static method compare equal. Later calls do nothing.
        /// </summary>
        private static void AppClosing()
        {
            if (!MwQ)
            {
                MwQ = true;
                try
                {
                    LgcMgr.OnClose -= new LgcMgr.CloseHandler(AppClosing);
                }
                catch
                {
                }
            }
        }

		/// <summary>
		/// Returns whether the stored id def.gmh matches this machine within rep mismatches. The
		/// ref flags report which groups of the primary id matched.
		/// </summary>
		internal static bool M3n(int rep, FeatureDef def, ref bool match1, ref bool match2,
            ref bool match3, ref bool match4, ref bool match5, ref bool match6)
		{
			// All flags are cleared first, so they stay false on any early failure.
			match1 = false;
			match2 = false;
			match3 = false;
			match4 = false;
			match5 = false;
			match6 = false;

            string host = G3a(def.TmZ, def.Mm5,
                def.tmJ, def.Wmj, def.pm4, def.XmM, true);

            // Off Windows there is no tolerance: the whole id must equal def.gmh, and every
            // match flag follows that result.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
				if (def.gmh == host) {
					match1 = true;
					match2 = true;
					match3 = true;
					match4 = true;
					match5 = true;
					match6 = true;
					return true;
				}
				return false;
			}
			// On Windows the id must be 29 characters: six 4-character groups starting at offsets
			// 0, 5, 10, 15, 20 and 25. def.gmh must be at least as long, or Substring throws
			// out of this method. Only locked groups add to sN, but the match flags are set for
			// every group, locked or not.
			if (host.Length == 29) {
				// Compute Tol
				int sN = 0;
				// Lock flags, offsets and match flags do not pair in order: offset 0 uses pm4 and
				// match5, 5 TmZ and match1, 10 Mm5 and match2, 15 tmJ and match3, 20 Wmj and
				// match4, 25 XmM and match6.
				if (def.pm4 && def.gmh.Substring (0, 4) != host.Substring (0, 4)) {
					sN = sN + 1;
				}

				if (def.gmh.Substring (0, 4) == host.Substring (0, 4)) {
					match5 = true;
				}

				if (def.TmZ && def.gmh.Substring (5, 4) != host.Substring (5, 4)) {
					sN = sN + 1;
				}

				if (def.gmh.Substring (5, 4) == host.Substring (5, 4)) {
					match1 = true;
				}

				// A stored group for which CxD returns true counts as matching whatever this
				// machine reports; the group at offset 20 gets the same treatment through lxc.
				if (def.Mm5 && def.gmh.Substring (10, 4) != host.Substring (10, 4) && !CxD(def.gmh.Substring (10, 4))) {
					sN = sN + 1;
				}

				if (def.gmh.Substring (10, 4) == host.Substring (10, 4)) {
					match2 = true;
				} else if (CxD(def.gmh.Substring (10, 4))) {
					match2 = true;
				}

				if (def.tmJ && def.gmh.Substring (15, 4) != host.Substring (15, 4)) {
					sN = sN + 1;
				}

				if (def.gmh.Substring (15, 4) == host.Substring (15, 4)) {
					match3 = true;
				}

				if (def.Wmj && def.gmh.Substring (20, 4) != host.Substring (20, 4) && !lxc(def.gmh.Substring (20, 4))) {
					sN = sN + 1;
				}

				if (def.gmh.Substring (20, 4) == host.Substring (20, 4)) {
					match4 = true;
				} else if (lxc(def.gmh.Substring (20, 4))) {
					match4 = true;
				}

				if (def.XmM && def.gmh.Substring (25, 4) != host.Substring (25, 4)) {
					sN = sN + 1;
				}

				if (def.gmh.Substring (25, 4) == host.Substring (25, 4)) {
					match6 = true;
				}

                        // Tolerance only decides whether the secondary and tertiary ids are tried;
                        // the final pass or fail uses rep. Example: with tolerance (dmc) 1 and rep
                        // 1, two locked groups differing on the primary id give sN 2, so the
                        // secondary id is tried; if it differs in one locked group, sN becomes 1
                        // and the check passes.
                        if (def.dmc - sN < 0) {
                            // The secondary id is built with the same six lock flags as the
                            // primary.
                            host = S3N(def.TmZ, def.Mm5,
                                def.tmJ, def.Wmj, def.pm4, def.XmM, true);

                            // The fallback ids skip the CxD and lxc exceptions and leave the
                            // match flags as set from the primary id. If a fallback id is not 29
                            // characters, sN keeps its previous count.
                            if (host.Length == 29) {
                                sN = 0;
                                if (def.pm4 && def.gmh.Substring (0, 4) != host.Substring (0, 4)) {
                                    sN++;
                                }
                                if (def.TmZ && def.gmh.Substring (5, 4) != host.Substring (5, 4)) {
                                    sN++;
                                }
                                if (def.Mm5 && def.gmh.Substring (10, 4) != host.Substring (10, 4)) {
                                    sN++;
                                }
                                if (def.tmJ && def.gmh.Substring (15, 4) != host.Substring (15, 4)) {
                                    sN++;
                                }
                                if (def.Wmj && def.gmh.Substring (20, 4) != host.Substring (20, 4)) {
                                    sN++;
                                }
                                if (def.XmM && def.gmh.Substring (25, 4) != host.Substring (25, 4)) {
                                    sN++;
                                }
                            }

                            // The tertiary id is tried only when the secondary still leaves more
                            // mismatches than dmc allows.
                            if (def.dmc - sN < 0) {
                                // Get Tertiary
                                host = M3p(def.TmZ, def.Mm5,
                                    def.tmJ, def.Wmj, def.pm4, def.XmM, true);

                                if (host.Length == 29) {
                                    sN = 0;
                                    if (def.pm4 && def.gmh.Substring(0, 4) != host.Substring(0, 4)) {
                                        sN++;
                                    }
                                    if (def.TmZ && def.gmh.Substring(5, 4) != host.Substring(5, 4)) {
                                        sN++;
                                    }
                                    if (def.Mm5 && def.gmh.Substring(10, 4) != host.Substring(10, 4)) {
                                        sN++;
                                    }
                                    if (def.tmJ && def.gmh.Substring(15, 4) != host.Substring(15, 4)) {
                                        sN++;
                                    }
                                    if (def.Wmj && def.gmh.Substring(20, 4) != host.Substring(20, 4)) {
                                        sN++;
                                    }
                                    if (def.XmM && def.gmh.Substring(25, 4) != host.Substring(25, 4)) {
                                        sN++;
                                    }
                                }

                                if (def.dmc - sN < 0)
                                {
                                    // No 4th
                                    host = _HostLock();
                                    if (def.gmh == host)
                                    {
                                        // An exact host lock match clears all mismatches, except
                                        // when the lock is the default id EBv.bWv.
                                        if (host != EBv.bWv)
                                        {
                                            sN = 0;
                                        }
                                    }
                                }
                            }
                        } 
				// rep is the number of mismatched locked groups allowed. Example: rep 2 passes
				// with sN 2 and fails with sN 3.
				if (rep - sN < 0) {
					// Fail
					return false;
				}
			} else {
				// Fail
				return false;
			}
			// Reached only on Windows with a 29-character primary id within rep.
			return true;
		}

        /// <summary>
        /// Both loads feed the same cfg, so the copy with the higher dPP wins. With ask, Pw1 is
        /// tried before uw2.
        /// </summary>
        internal static void e3Y(ref PrcCfg cfg, string group, bool ask)
        {
            if (ask)
            {
                LoadCfg(ref cfg, group, Pw1);
            }
            LoadCfg(ref cfg, group, uw2);
        }

		internal static void LoadCfg(ref PrcCfg cfg, string group, string targetName)
		{
		}

		/// <summary>
		/// fileName falls back to uw2. Candidates are read from beside the assembly, then from
		/// Documents and each ready, fixed NTFS drive. A candidate replaces cfg only when cfg is
		/// null or its dPP is higher.
		/// </summary>
		internal static void r3r(ref PrcCfg cfg, Type type, string targetName)
		{
			string fileName = uw2;
			if (targetName != null && targetName.Length > 0) {
				fileName = targetName;
			}
			try {
				// An empty assembly Location skips the folder beside the assembly.
				if (type.Assembly.Location.ToString().Length > 0 && File.Exists(type.Assembly.Location.ToString())) {
                    PrcCfg newCfg = new PrcCfg();
                    string fileRead = c3K(Path.GetDirectoryName(type.Assembly.Location.ToString()), fileName);
                    if (fileRead != null && fileRead.Length > 0)
                    {
                        newCfg.Load(fileRead, PxX, exN);
                        if (cfg == null)
                        {
                            cfg = newCfg;
                        }
                        if (newCfg.dPP > cfg.dPP)
                        {
                            cfg = newCfg;
                        }
                    }
				}
			} catch {
			}
			try {
                // Picks the search start letter from the first UTF-8 byte of fileName. Values
                // above 26 keep their low four bits, then 64 is added. Example: 'c' is 99, 99 &
                // 0xF is 3, and 3 + 64 gives 67 ('C').
                byte ascV = Encoding.UTF8.GetBytes(fileName)[0];
                ascV &= 0xff;
                if (ascV > 26) {
                    ascV &= 0xf;
                }
                ascV += 64;
                LoadCfgFromFolder(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName, ascV, ref cfg);
                foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives()) {
                    try {
                        // Drives that are not ready, not NTFS or not fixed are skipped. Errors on
                        // one drive do not stop the others.
                        if (drive.IsReady && drive.DriveFormat == "NTFS") {
                            if (drive.DriveType.ToString().ToUpper() == "FIXED") {
                                LoadCfgFromFolder(drive.Name, fileName, ascV, ref cfg);
                            }
                        }
                    } catch {
                    }
                }
			} catch {
			}
		}

        /// <summary>
        /// Tries up to 26 directory patterns, each a letter plus teltavanVCm.Driv. The letter
        /// starts one after ao and wraps from 'Z' to 'A'. Example: ao 67 tries 'D' through 'Z',
        /// then 'A', 'B' and 'C'.
        /// </summary>
        private static void LoadCfgFromFolder(string drvPath, string targetFile, int ao, ref PrcCfg cfg)
        {
            try
            {
                byte iter = (byte)ao;
                for (int i = 0; i < 26; i++)
                {
                    iter++;
                    if (iter > 90)
                    {
                        iter = 65;
                    }
                    var dirVs = System.IO.Directory.GetDirectories(drvPath, Encoding.ASCII.GetString(new byte[1] { iter })
			             + teltavanVCm.Driv);
                    // The first pattern that matches anything ends the search, whether or not the
                    // load succeeds. Only dirVs[0] is used.
                    if (dirVs.Length > 0) {
                        try {
                            PrcCfg newCfg = new PrcCfg();
                            string fileRead = c3K(dirVs[0], targetFile);
                            if (fileRead != null && fileRead.Length > 0)
                            {
                                newCfg.Load(fileRead, PxX, exN);
                                if (cfg == null)
                                {
                                    cfg = newCfg;
                                }
                                if (newCfg.dPP > cfg.dPP)
                                {
                                    cfg = newCfg;
                                }
                            }
                            break;
                        } catch {
                            break;
                        }
                    }
                }
			} catch {
			}

		}

        /// <summary>
        /// Same merge as e3Y but in reverse order: uw2 first, then Pw1 when ask is set.
        /// </summary>
        internal static void h3b(ref PrcCfg cfg, string group, bool ask)
        {
            LoadCfgFromCommon(ref cfg, group, uw2);
            if (ask)
            {
                LoadCfgFromCommon(ref cfg, group, Pw1);
            }
        }

		internal static void LoadCfgFromCommon(ref PrcCfg cfg, string targetName, string fileName)
		{
			try {
                string group = EBv.xWX;
                // targetName picks the subfolder under common application data; null means
                // EBv.xWX.
                if (targetName != null) {
					group = targetName;
				}
				// The path is plain concatenation, so group and fileName must carry their own
				// separators. The file holds the encrypted text as UTF-16, as g3x writes
				// it.
				if (File.Exists(Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData) + group + fileName)) {
                    PrcCfg newCfg = new PrcCfg();
                    // The bytes returned by Y3z for the path are decoded as UTF-16 before Load.
                    newCfg.Load(Encoding.Unicode.GetString(Y3z(Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData) + group + fileName))
                                    , PxX, exN);
                    if (cfg == null)
                    {
                        cfg = newCfg;
                    }
                    if (newCfg.dPP > cfg.dPP)
                    {
                        cfg = newCfg;
                    }
				}
			} catch {
			}
		}

		/// <summary>
		/// Writes cfg, saved with PxX and exN, beside the assembly, into the first matching folder
		/// under Documents and each fixed NTFS drive, and into common application data. Each target
		/// has its own try, so one failure does not stop the others, and a null cfg makes every
		/// write fail silently.
		/// </summary>
		internal static void g3x(ref PrcCfg cfg, Type type, bool usedInIndividual, string targetName)
		{
            string fileName = uw2;
			if (targetName != null && targetName.Length > 0) {
				fileName = targetName;
			}
			try {
				if (type.Assembly.Location.ToString().Length > 0 && File.Exists(type.Assembly.Location.ToString())) {
					F3V(Path.GetDirectoryName(type.Assembly.Location.ToString()), fileName, cfg.Save(PxX, exN));
				}
			} catch {
			}
			try {
				// Same start-letter rule as r3r, so the saver and the loader search the same
				// folders.
				byte ascV = Encoding.UTF8.GetBytes(fileName)[0];
				ascV &= 0xff;
                if (ascV > 26) {
                    ascV &= 0xf;
				}
				ascV += 64;
				string encrypted = cfg.Save(PxX, exN);
				SaveCfgToFolder(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName, encrypted, ascV);
				foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives()) {
					try {
						if (drive.IsReady && drive.DriveFormat == "NTFS") {
							if (drive.DriveType.ToString().ToUpper() == "FIXED") {
								SaveCfgToFolder(drive.Name, fileName, encrypted, ascV);
							}
						}
					} catch {
					}
				}
			} catch {
			}
            // All Users
            try
            {
                // FileMode.Create overwrites any earlier file. This copy always goes under
                // EBv.xWX, whatever group the loaders were given.
                FileStream fs = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + EBv.xWX + fileName, FileMode.Create
                ,                                          FileAccess.ReadWrite);
                byte[] info = Encoding.Unicode.GetBytes(cfg.Save(PxX, exN));
                fs.Write(info, 0, info.Length);
                fs.Close();
            }
            catch
            {
            }
		}

        /// <summary>
        /// Uses the same letter search as LoadCfgFromFolder. Unlike the loader, a failed write
        /// moves on to the next letter, and the search stops only after a successful F3V.
        /// </summary>
        private static void SaveCfgToFolder(string site, string obj, string str, int iter1)
        {
            try
            {
                byte iter = (byte)iter1;
                for (int i = 0; i < 26; i++)
                {
                    iter++;
                    if (iter > 90)
                    {
                        iter = 65;
                    }
                    var dirVs = System.IO.Directory.GetDirectories(site, Encoding.ASCII.GetString(new byte[1] { iter })
                         + teltavanVCm.Driv);
                    if (dirVs.Length > 0)
                    {
                        try
                        {
                            F3V(dirVs[0], obj, str);
                            break;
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
		#endregion
	}
}
