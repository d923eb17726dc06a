/*
 * Decides whether a licensed type may be used and returns either an iei license object or null.
 * J3o first tries a per-assembly result cache held in ax3 and Qxb. It then decrypts an embedded
 * settings resource with DecryptLicenseData and handles the request-code, response, verify and
 * load modes, each of which returns early. The normal path reconciles the saved usage state (iBq)
 * from several copies and looks for a key in this order: an explicit key, a key saved in the
 * LicenseContext, embedded resources, then files. Each key passes through AcceptsUsage, attribute
 * matching, RunFloatingCheck and VerifyWithLicenseServer. The winning license is merged into the
 * settings and published through ne8.Reb.mpZ(), and the trial counters are advanced and checked.
 * Timers are then started to enforce the limits while the program keeps running.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace TALNOZO
{
    internal partial class jBN : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// NoInlining keeps J3o as a real stack frame, so Assembly.GetCallingAssembly further down
        /// reports whoever called J3o. If J3o were inlined into its caller, that call would report
        /// a different assembly. The flags select one mode: createRequest and applyResponse always
        /// return before any key search. verifyData and loadData return only when their decrypt
        /// succeeds. validateKey restricts the search to the single key given by keyPath or
        /// keyBytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal License J3o(
            LicenseContext context,
            Type type,
            object instance,
            bool allowExceptions,
            bool validateKey,
            bool createRequest,
            bool applyResponse,
            string text,
            string keyPath,
            byte[] keyBytes,
            bool reserved,
            bool verifyData,
            bool loadData)
        {
            // Runs only on the first entry, while neither Lpb nor the NxE timer is set. It records
            // the start time in qxu and starts a 15000 ms System.Timers.Timer that raises P3I
            // repeatedly, because AutoReset defaults to true. Setting Lpb on the next line keeps
            // later calls from creating a second timer.
            if (!ne8.Reb.Lpb && NxE == null)
            {
                qxu = DateTime.Now;
                NxE = new System.Timers.Timer(15000d);
                NxE.Elapsed += new System.Timers.ElapsedEventHandler(P3I);
                NxE.Enabled = true;
            }
            ne8.Reb.Lpb = true;
            p3G(false);

            // The cache is consulted only for a plain check. Any of the mode flags skips it, so
            // those calls always reach the full path below.
            if (!(validateKey || createRequest || applyResponse || verifyData || loadData))
            {
                try
                {
                    // Hashtable's indexer returns null for a missing key, so non-null means this
                    // assembly was already decided. Qxb holds the matching bool: true returns the
                    // cached iei, and false returns null without checking again.
                    if (ax3[type.Assembly.FullName] != null)
                    {
                        if ((bool)Qxb[type.Assembly.FullName])
                            return (iei)ax3[type.Assembly.FullName];
                        return null;
                    }
                    // When jBN's own assembly already has a cached result, any type whose assembly
                    // appears among jBN's referenced assemblies shares that result. The comparison
                    // is by full name, so a different version or public key token of the same
                    // library does not match.
                    if (ax3[typeof(jBN).Assembly.FullName] != null)
                    {
                        AssemblyName[] references = typeof(jBN).Assembly.GetReferencedAssemblies();
                        for (int i = 0; i < references.Length; i++)
                        {
                            if (type.Assembly.GetName().FullName == references[i].FullName)
                            {
                                if ((bool)Qxb[typeof(jBN).Assembly.FullName])
                                    return (iei)ax3[typeof(jBN).Assembly.FullName];
                                return null;
                            }
                        }
                    }
                    else
                    {
                        // With no cached entry for jBN's assembly, the type is replaced by
                        // typeof(jBN) when jBN's assembly name appears in its own reference list.
                        // Every result below is then cached under jBN's assembly name instead of
                        // the caller's.
                        AssemblyName[] references = typeof(jBN).Assembly.GetReferencedAssemblies();
                        for (int i = 0; i < references.Length; i++)
                        {
                            if (typeof(jBN).Assembly.GetName().FullName == references[i].FullName)
                            {
                                type = typeof(jBN);
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // Holds the built-in settings decoded from the embedded resource. Later it also
            // receives the fields of whichever license is accepted, so the limit checks at the end
            // read one merged object.
            CBc settings = new CBc();
            BinaryReader resourceReader = null;
            byte[] data = new byte[0];
            byte[] resourceData = new byte[0];
            // An absent or unreadable settings resource leaves resourceData empty, which ends in
            // the same refusal as settings that fail their check.
            try
            {
                // The resource is read whole into resourceData. If GetManifestResourceStream
                // returns null, the Position assignment throws and the catch leaves resourceData
                // empty.
                resourceReader = new BinaryReader(
                    typeof(oBd.YBA).Assembly.GetManifestResourceStream(oBd.YBA.lby(47680)));
                resourceReader.BaseStream.Position = 0L;
                resourceData = resourceReader.ReadBytes((int)resourceReader.BaseStream.Length);
            }
            catch (Exception)
            {
            }

            // placeholder key and IV
            PxX = new byte[32];
            // The key and IV fields are replaced here, before any call to DecryptLicenseData.
            // Every decryption below, including those in the helper methods, uses these two
            // arrays.
            exN = new byte[16];

            try
            {
                // Makes sure the folder under CommonApplicationData named by EBv.xWX exists before
                // the state helpers run; h3b is later given the same EBv.xWX. A failure to create
                // it, such as missing permissions, is swallowed.
                string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + EBv.xWX;
                if (!Directory.Exists(dataFolder))
                    Directory.CreateDirectory(dataFolder);
            }
            catch
            {
            }

            // Request-code mode. It produces an encrypted request in Gec.eeq.zp8 and returns null
            // in every case. UxA is cleared for the duration and restored afterwards, even when a
            // step throws, because the catch falls through to the restore.
            if (createRequest)
            {
                string savedUxA = UxA;
                UxA = "";
                try
                {
                    // Loads the persisted state through the same e3Y, r3r, h3b sequence as the
                    // main loop, but without location arguments. If nothing is found, a fresh iBq
                    // is used.
                    T3u(true);
                    iBq requestState = null;
                    e3Y(ref requestState, null, true);
                    r3r(ref requestState, type, null);
                    h3b(ref requestState, null, true);
                    if (requestState == null)
                        requestState = new iBq();
                    // t34 is given Environment.TickCount before J31 draws a number between
                    // 10000000 and 2147483646. The number is kept in lPm and written with g3x, so
                    // a later applyResponse call can look for it in the reply.
                    t34(Environment.TickCount);
                    requestState.lPm = J31(10000000, 2147483646);
                    g3x(ref requestState, type, true, null);

                    // The request is the caller's text, or Y3X's output when text is empty,
                    // followed by the decimal digits of lPm. For example, text "ABC" and lPm
                    // 12345678 give the ASCII bytes of "ABC12345678". These bytes are
                    // CBC-encrypted with PxX/exN and Base64-encoded.
                    SymmetricAlgorithm algorithm = oBd.YBA.MbI();
                    algorithm.Mode = CipherMode.CBC;
                    ICryptoTransform encryptor = algorithm.CreateEncryptor(PxX, exN);
                    MemoryStream output = new MemoryStream();
                    CryptoStream stream = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
                    byte[] request;
                    if (text.Length > 0)
                        request = Encoding.ASCII.GetBytes(text + requestState.lPm.ToString());
                    else
                        request = Encoding.ASCII.GetBytes(Y3X(true, true, true, true, true, true) + requestState.lPm.ToString());
                    stream.Write(request, 0, request.Length);
                    // FlushFinalBlock writes the padded last block. Without it, output.ToArray
                    // would miss the tail of the ciphertext.
                    stream.FlushFinalBlock();
                    byte[] encrypted = output.ToArray();
                    Gec.eeq.zp8 = Convert.ToBase64String(encrypted);
                    output.Close();
                    stream.Close();
                }
                catch
                {
                }
                UxA = savedUxA;
                return null;
            }

            // Response mode. It loads the saved state and compares the reply with the pending lPm
            // number from the request step. When lPm is 0, no request is pending and a license
            // object is returned at once.
            if (applyResponse)
            {
                string savedUxA = UxA;
                UxA = "";
                try
                {
                    T3u(true);
                    iBq requestState = null;
                    e3Y(ref requestState, null, true);
                    r3r(ref requestState, type, null);
                    h3b(ref requestState, null, true);
                    if (requestState.lPm == 0)
                        return new iei(this, "");
                    // The reply is Base64, decrypted with DecryptLicenseData, then read as UTF-16
                    // (Encoding.Unicode), unlike the ASCII used for the request. It is accepted
                    // only if the lPm digits occur anywhere in it. With lPm 12345678, any reply
                    // text containing "12345678" qualifies.
                    byte[] response = DecryptLicenseData(Convert.FromBase64String(text));
                    string responseText = Encoding.Unicode.GetString(response, 0, response.Length);
                    if (responseText == null
                        || responseText.Length <= 0
                        || responseText.IndexOf(requestState.lPm.ToString()) < 0)
                    {
                        UxA = savedUxA;
                        return null;
                    }
                    // Clearing lPm and saving it ends the pending state. The first pass of the
                    // main loop treats lPm > 0 as locked (status 8), so a successful response
                    // removes that lock.
                    requestState.lPm = 0;
                    g3x(ref requestState, type, true, null);
                    UxA = savedUxA;
                    return new iei(this, "");
                }
                catch
                {
                    UxA = savedUxA;
                    return null;
                }
            }

            // Decrypts the embedded settings. If the resource could not be read, resourceReader is
            // null and Close throws, but the catch keeps data as it was. An empty result then
            // fails the checks below.
            try
            {
                data = DecryptLicenseData(resourceData);
                resourceReader.Close();
            }
            catch (Exception)
            {
            }
            // The built-in settings must pass both yPO and EP8 on the decrypted bytes and must
            // have KmU set. Otherwise G3e(i3f(), 1) runs and null is returned. KmU is cleared
            // again at 264, and AcceptsUsage rejects any key whose own KmU is set.
            if (!settings.yPO(data) || !settings.EP8(data) || !settings.KmU)
            {
                try
                {
                    G3e(i3f(), 1);
                }
                catch
                {
                }
                return null;
            }

            // uwZ keeps a reference to this same settings object, so the later edits to settings
            // are visible through it. IwJ is taken only while it is still -1, converting xSk
            // seconds to milliseconds. For example, 30 becomes 30000, which is later the due time
            // of ExitTimer.
            uwZ = settings;
            if (IwJ == -1)
            {
                IwJ = settings.xSk * 1000;
                Yws = settings.TS9;
            }
            // gxa takes YmD only when bm2 is set. gxa is the UxA used for the second pass of the
            // state loop and for any accepted license without bm2.
            if (settings.bm2)
            {
                gxa = settings.YmD;
            }

            // Verify mode returns a license when keyBytes decrypts to data that passes yPO, and
            // null when it fails yPO. If the decryption throws, the catch falls through to the
            // load and normal paths.
            if (verifyData)
            {
                try
                {
                    byte[] verified = DecryptLicenseData(keyBytes);
                    if (settings.yPO(verified))
                        return new iei(this, "");
                    return null;
                }
                catch
                {
                }
            }

            // Load mode expects the decrypted keyBytes to hold an Int32 length N, then N header
            // bytes, then the body. For example, 100 bytes with N = 20 give a 76-byte body (100 -
            // 4 - 20). Only the body is kept, in Ne7.Aew.Wpi.
            if (loadData)
            {
                try
                {
                    byte[] loaded = DecryptLicenseData(keyBytes);
                    MemoryStream loadedStream = new MemoryStream(loaded);
                    BinaryReader loadedReader = new BinaryReader(loadedStream);
                    loadedStream.Position = 0L;
                    byte[] header = loadedReader.ReadBytes(loadedReader.ReadInt32());
                    byte[] body = loadedReader.ReadBytes((int)(loadedStream.Length - 4L - header.Length));
                    loadedReader.Close();
                    Ne7.Aew.Wpi = body;
                    return new iei(this, "");
                }
                catch
                {
                }
            }

            // Resets the server, floating, hardware-lock and related fields to defaults before the
            // key search. Values for them then come only from an accepted license (merged at 1016)
            // and never from the built-in resource.
            try
            {
                settings.fmg = "";
                settings.mmI = 28;
                settings.Tm0 = false;
                settings.dmc = 5;
                settings.Fml = 0;
                settings.dPz = false;
                settings.Ums = false;
                settings.JmR = false;
                settings.KmU = false;
                settings.cm7 = false;
                settings.dm9 = oBd.YBA.lby(46520);
                settings.imk = string.Empty;
                settings.kmQ = false;
            }
            catch
            {
            }

            CBc license = null;
            CBc lastLicense = null;
            bool serverConfirmed = false;

            // When none of the seven limit flags (Lmt, LmT, imF, EmY, fmr, Xmb, Amx) is set, no
            // limit needs enforcing. The assembly is cached as licensed and returned without any
            // key search.
            if (!settings.Lmt && !settings.LmT && !settings.imF && !settings.EmY
                && !settings.fmr && !settings.Xmb && !settings.Amx)
            {
                Qxb[type.Assembly.FullName] = true;
                ax3[type.Assembly.FullName] = new iei(this, "");
                return new iei(this, "");
            }

            // The cache is marked as granted before the search. A later cached call at 47
            // therefore returns a license even if this call ends in one of the null returns below,
            // none of which change Qxb.
            Qxb[type.Assembly.FullName] = true;
            ax3[type.Assembly.FullName] = new iei(this, "");
            ne8.Reb.mpZ().weE(Storage.ResourceLocation.Inbuilt);
            T3u(true);
            // These flags record why the search failed. At 1166 they choose the reported status in
            // the order stateLocked, lockFailed, invalidLicense, floatingFailed.
            bool lockFailed = false;
            bool floatingFailed = false;
            LeN.XeU failureStatus = (LeN.XeU)0;
            bool invalidLicense = false;
            iBq state = null;
            bool stateLocked = false;

            try
            {
                // Runs one pass with UxA empty and, only when bm2 is set, a second pass with UxA
                // equal to gxa. The counter is the field Qxe, so other members of the class can
                // see which pass is running.
                for (Qxe = 0u; Qxe < 2u; Qxe++)
                {
                    if (Qxe > 0u && !settings.bm2)
                        break;
                    state = null;
                    UxA = Qxe == 0u ? "" : gxa;
                    T3u(true);
                    iBq backupState = null;
                    iBq primaryState = null;
                    iBq secondaryState = null;
                    ulong sequence = 0ul;
                    bool restored = false;
                    // Picks the newest of five saved copies by their dPP sequence number. A later
                    // source replaces the current choice only when its dPP is strictly greater.
                    // For example, hWp 5 and LW8 7 give LW8, and then xWX 6 and iWN 9 give iWN
                    // with sequence 9.
                    e3Y(ref state, EBv.hWp, true);
                    if (state != null)
                        sequence = state.dPP;
                    e3Y(ref backupState, EBv.LW8, true);
                    if (backupState != null && backupState.dPP > sequence)
                    {
                        restored = true;
                        state = backupState;
                        sequence = state.dPP;
                    }
                    h3b(ref primaryState, EBv.xWX, true);
                    h3b(ref secondaryState, EBv.iWN, true);
                    // Between the two h3b copies, the secondary wins outright when the primary is
                    // missing. It also wins when its dPP is higher, and in that case the state
                    // counts as restored.
                    if (secondaryState != null)
                    {
                        if (primaryState == null)
                        {
                            primaryState = secondaryState;
                        }
                        else if (secondaryState.dPP > primaryState.dPP)
                        {
                            primaryState = secondaryState;
                            restored = true;
                        }
                    }
                    if (primaryState != null && primaryState.dPP > sequence)
                    {
                        state = primaryState;
                        sequence = state.dPP;
                    }
                    r3r(ref state, type, null);
                    // When a backup or secondary copy won, g3x writes the chosen state back, so
                    // the copies agree by the next reconciliation.
                    if (restored)
                        g3x(ref state, type, true, null);
                    if (state == null)
                        state = new iBq();
                    // Only on the first pass: a pending request number (lPm > 0) reports status 8
                    // through Oef, xeq and EeN and sets stateLocked. The key search below is then
                    // skipped entirely.
                    if (Qxe == 0u && state.lPm > 0)
                    {
                        ne8.Reb.mpZ().Oef((LeN.XeU)8);
                        ne8.Reb.mpZ().xeq((LeN.XeU)8);
                        ne8.Reb.mpZ().EeN((LeN.XeU)8);
                        stateLocked = true;
                        Qxb[type.Assembly.FullName] = true;
                        ax3[type.Assembly.FullName] = new iei(this, "");
                    }
                }
            }
            catch
            {
            }

            if (!stateLocked)
            {
                // The LicenseContext key is used only when a context exists and Rmo is set. At
                // runtime the key is first looked up with a null assembly, then with each loaded
                // assembly in turn, and the first non-empty text is Base64-decoded.
                byte[] savedKey = new byte[0];
                if (context != null && settings.Rmo)
                {
                    try
                    {
                        if (context.UsageMode == LicenseUsageMode.Runtime)
                        {
                            string savedText = context.GetSavedLicenseKey(typeof(ILLicenseModule), null);
                            if (savedText == null || savedText.Length == 0)
                            {
                                Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
                                for (int i = 0; i < loaded.Length; i++)
                                {
                                    string candidate = context.GetSavedLicenseKey(typeof(ILLicenseModule), loaded[i]);
                                    if (candidate != null && candidate.Length > 0)
                                    {
                                        savedText = candidate;
                                        break;
                                    }
                                }
                            }
                            if (savedText != null && savedText.Length > 0)
                                savedKey = Convert.FromBase64String(savedText);
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        // Without a context key, the key file names come from o3Z, j3Q, K3J and
                        // q3s. The main key file wins when it exists. The fallback file is read
                        // only when the main file is absent, so a main file vetoed by the check
                        // file leaves savedKey empty.
                        if (savedKey.Length == 0)
                        {
                            string keyName = o3Z(oBd.YBA.lby(46846));
                            string keyFile = j3Q(keyName);
                            string fallbackFile = K3J(keyName);
                            string checkFile = q3s(keyName);
                            if (File.Exists(keyFile))
                            {
                                bool useKeyFile = true;
                                try
                                {
                                    // The check file must hold exactly two lines: a file path, and
                                    // the Base64 of Mbh applied to that file's bytes. The key file
                                    // is refused only when that path exists and the recomputed
                                    // value differs. A missing check file, or a different line
                                    // count, allows the key file.
                                    if (File.Exists(checkFile))
                                    {
                                        string[] lines = File.ReadAllLines(checkFile);
                                        if (lines != null
                                            && lines.Length == 2
                                            && File.Exists(lines[0])
                                            && Convert.ToBase64String(oBd.YBA.Mbh(File.ReadAllBytes(lines[0]))) != lines[1])
                                        {
                                            useKeyFile = false;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                if (useKeyFile)
                                {
                                    savedKey = Y3z(keyFile);
                                    // Storing the key Base64-encoded in the context lets a later
                                    // GetSavedLicenseKey call at 369 find it without touching the
                                    // files again.
                                    context.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(savedKey));
                                }
                            }
                            else if (File.Exists(fallbackFile))
                            {
                                savedKey = Y3z(fallbackFile);
                                context.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(savedKey));
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // validateKey checks only the one key from keyPath (read through Y3z) or, when
                // keyPath is empty, from keyBytes. None of the context, resource or file sources
                // below are tried in this mode.
                if (validateKey)
                {
                    byte[] keyContent = new byte[0];
                    if (keyPath.Length > 0)
                    {
                        try
                        {
                            keyContent = Y3z(keyPath);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        keyContent = keyBytes;
                    }
                    if (keyContent == null)
                        keyContent = new byte[0];

                    if (keyContent.Length > 0)
                    {
                        CBc keyLicense = new CBc();
                        try
                        {
                            data = DecryptLicenseData(keyContent);
                        }
                        catch
                        {
                            data = new byte[0];
                        }
                        if (data.Length != 0)
                        {
                            // A key that decrypts but fails yPO is reported as status 6 on the EeN
                            // channel, the one paired with ResourceLocation.HDD.
                            if (!keyLicense.yPO(data))
                            {
                                ne8.Reb.mpZ().EeN((LeN.XeU)6);
                                invalidLicense = true;
                            }
                            else
                            {
                                bool accepted = true;
                                try
                                {
                                    keyLicense.EP8(data);
                                    lastLicense = keyLicense;
                                    // If EP8 or AcceptsUsage throws, accepted stays true while
                                    // license stays null. MatchesLoadedAssembly(null) then throws,
                                    // matched stays false, and the key is reported invalid.
                                    accepted = AcceptsUsage(keyLicense, context, false, ref lockFailed);
                                    if (accepted)
                                        license = keyLicense;
                                }
                                catch
                                {
                                }
                                if (accepted)
                                {
                                    bool matched = false;
                                    try
                                    {
                                        matched = MatchesLoadedAssembly(license);
                                    }
                                    catch
                                    {
                                    }
                                    if (!matched)
                                        license = null;
                                    if (license == null)
                                    {
                                        ne8.Reb.mpZ().EeN((LeN.XeU)6);
                                        invalidLicense = true;
                                    }
                                }
                                try
                                {
                                    // The floating check runs only for a key with cm7 set that is
                                    // still accepted. A failure records its status for the final
                                    // report and discards the license.
                                    if (accepted && license != null && keyLicense.cm7)
                                    {
                                        LeN.XeU status;
                                        if (!RunFloatingCheck(keyLicense, settings, keyBytes, out status))
                                        {
                                            ReportStatus(false, status);
                                            failureStatus = status;
                                            floatingFailed = true;
                                            accepted = false;
                                            license = null;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                // Keys with dPz set must also pass VerifyWithLicenseServer. That
                                // may skip the round trip while the grace period set by Tm0 and
                                // mmI is still running.
                                if (accepted && license != null && keyLicense.dPz
                                    && !VerifyWithLicenseServer(keyLicense, settings, state, keyBytes, false, ref serverConfirmed))
                                {
                                    accepted = false;
                                    license = null;
                                }
                                // QxW keeps the raw encrypted key bytes of the winner. UxA
                                // switches to the license's own YmD when its bm2 is set, and
                                // status 0 is recorded with location HDD.
                                if (license != null)
                                {
                                    QxW = keyContent;
                                    UxA = license.bm2 ? license.YmD : gxa;
                                    ne8.Reb.mpZ().EeN((LeN.XeU)0);
                                    ne8.Reb.mpZ().weE(Storage.ResourceLocation.HDD);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The separator text from lby(41864) is used both to split the aSs pattern and
                    // to end the folder paths built in the file search.
                    string separator = oBd.YBA.lby(41864);

                    // The saved context key is tried first. Its statuses go through xeq, the
                    // channel paired with ResourceLocation.ExternalAssembly at 1187, and
                    // AcceptsUsage is called with external set to true.
                    if (license == null && settings.Rmo && savedKey.Length != 0)
                    {
                        ne8.Reb.mpZ().xeq((LeN.XeU)4);
                        try
                        {
                            CBc savedLicense = new CBc();
                            data = new byte[0];
                            byte[] savedData = new byte[0];
                            try
                            {
                                savedData = savedKey;
                                data = DecryptLicenseData(savedKey);
                            }
                            catch (Exception)
                            {
                                data = new byte[0];
                            }
                            if (data.Length != 0)
                            {
                                if (savedLicense.yPO(data))
                                {
                                    bool accepted = true;
                                    try
                                    {
                                        savedLicense.EP8(data);
                                        lastLicense = savedLicense;
                                        accepted = AcceptsUsage(savedLicense, context, true, ref lockFailed);
                                        if (accepted)
                                            license = savedLicense;
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        if (accepted)
                                        {
                                            // Like the explicit key, a saved key must match the
                                            // attributes of at least one assembly loaded in the
                                            // current AppDomain.
                                            if (!MatchesLoadedAssembly(license))
                                                license = null;
                                            if (license == null)
                                            {
                                                ne8.Reb.mpZ().xeq((LeN.XeU)6);
                                                invalidLicense = true;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        if (accepted && license != null && savedLicense.cm7)
                                        {
                                            LeN.XeU status;
                                            if (!RunFloatingCheck(savedLicense, settings, savedData, out status))
                                            {
                                                ReportStatus(true, status);
                                                failureStatus = status;
                                                floatingFailed = true;
                                                accepted = false;
                                                license = null;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    if (accepted && license != null && savedLicense.dPz
                                        && !VerifyWithLicenseServer(savedLicense, settings, state, savedData, true, ref serverConfirmed))
                                    {
                                        accepted = false;
                                        license = null;
                                    }
                                    if (license != null)
                                    {
                                        UxA = license.bm2 ? license.YmD : gxa;
                                        if (savedData != null)
                                            QxW = savedData;
                                        ne8.Reb.mpZ().xeq((LeN.XeU)0);
                                        ne8.Reb.mpZ().weE(Storage.ResourceLocation.ExternalAssembly);
                                    }
                                }
                                else
                                {
                                    ne8.Reb.mpZ().xeq((LeN.XeU)6);
                                    invalidLicense = true;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Scans embedded resources when no key has been accepted yet. The assemblies
                    // are searched in this order: calling, entry, executing, then the requested
                    // type's assembly. The Hashtable seen drops duplicates, since the first three
                    // are often the same assembly.
                    if (license == null && settings.Rmo)
                    {
                        ne8.Reb.mpZ().xeq((LeN.XeU)4);
                        ArrayList searchAssemblies = new ArrayList();
                        Hashtable seen = new Hashtable();
                        try
                        {
                            if (Assembly.GetCallingAssembly() != null)
                            {
                                Assembly calling = Assembly.GetCallingAssembly();
                                seen.Add(calling, calling);
                                searchAssemblies.Add(calling);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            if (Assembly.GetEntryAssembly() != null)
                            {
                                Assembly entry = Assembly.GetEntryAssembly();
                                if (!seen.ContainsKey(entry))
                                {
                                    seen.Add(entry, entry);
                                    searchAssemblies.Add(entry);
                                }
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            if (Assembly.GetExecutingAssembly() != null)
                            {
                                Assembly executing = Assembly.GetExecutingAssembly();
                                if (!seen.ContainsKey(executing))
                                {
                                    seen.Add(executing, executing);
                                    searchAssemblies.Add(executing);
                                }
                            }
                        }
                        catch
                        {
                        }
                        Assembly requested = type.Assembly;
                        if (!seen.ContainsKey(requested))
                        {
                            seen.Add(requested, requested);
                            searchAssemblies.Add(requested);
                        }

                        for (int assemblyIndex = 0; assemblyIndex < searchAssemblies.Count; assemblyIndex++)
                        {
                            try
                            {
                                Assembly source = (Assembly)searchAssemblies[assemblyIndex];
                                // The resource pattern is aSs with EBv.VPT replaced by EBv.EPC,
                                // trimmed to the text after its last separator. When the separator
                                // ends the string, the full pattern is kept.
                                string resourcePattern = settings.aSs.Replace(EBv.VPT, EBv.EPC);
                                if (resourcePattern != null && resourcePattern.Contains(separator))
                                {
                                    int split = resourcePattern.LastIndexOf(separator);
                                    if (split + 1 < resourcePattern.Length)
                                        resourcePattern = resourcePattern.Substring(split + 1);
                                }
                                string[] names = source.GetManifestResourceNames();
                                for (int nameIndex = 0; nameIndex < names.Length; nameIndex++)
                                {
                                    try
                                    {
                                        // Matching is a case-insensitive substring test on the
                                        // full resource name. A pattern "lic" would match a
                                        // resource named "App.Res.LIC.dat".
                                        if (names[nameIndex].ToUpper().IndexOf(resourcePattern.ToUpper()) >= 0)
                                        {
                                            CBc resourceLicense = new CBc();
                                            data = new byte[0];
                                            byte[] resourceBytes = new byte[0];
                                            try
                                            {
                                                Stream stream = source.GetManifestResourceStream(names[nameIndex]);
                                                stream.Position = 0L;
                                                byte[] content = new byte[stream.Length];
                                                stream.Read(content, 0, content.Length);
                                                stream.Close();
                                                resourceBytes = content;
                                                data = DecryptLicenseData(content);
                                            }
                                            catch
                                            {
                                                data = new byte[0];
                                            }
                                            if (data.Length != 0)
                                            {
                                                if (resourceLicense.yPO(data))
                                                {
                                                    resourceLicense.EP8(data);
                                                    lastLicense = resourceLicense;
                                                    bool accepted = AcceptsUsage(resourceLicense, context, true, ref lockFailed);
                                                    if (accepted)
                                                        license = resourceLicense;
                                                    if (accepted)
                                                    {
                                                        // Unlike the other sources, an embedded key is
                                                        // checked against the attributes of the assembly
                                                        // that contains it, not against any loaded assembly.
                                                        if (!MatchesAssemblyAttributes(license, source))
                                                            license = null;
                                                        if (license == null)
                                                        {
                                                            ne8.Reb.mpZ().xeq((LeN.XeU)6);
                                                            invalidLicense = true;
                                                        }
                                                    }
                                                    if (accepted && license != null && resourceLicense.cm7)
                                                    {
                                                        LeN.XeU status;
                                                        if (!RunFloatingCheck(resourceLicense, settings, resourceBytes, out status))
                                                        {
                                                            ReportStatus(true, status);
                                                            failureStatus = status;
                                                            floatingFailed = true;
                                                            accepted = false;
                                                            license = null;
                                                        }
                                                    }
                                                    if (accepted && license != null && resourceLicense.dPz
                                                        && !VerifyWithLicenseServer(resourceLicense, settings, state, resourceBytes, true, ref serverConfirmed))
                                                    {
                                                        accepted = false;
                                                        license = null;
                                                    }
                                                    if (license != null)
                                                    {
                                                        UxA = license.bm2 ? license.YmD : gxa;
                                                        if (resourceBytes != null)
                                                            QxW = resourceBytes;
                                                        ne8.Reb.mpZ().xeq((LeN.XeU)0);
                                                        ne8.Reb.mpZ().weE(Storage.ResourceLocation.ExternalAssembly);
                                                        // An accepted resource ends the scan of this
                                                        // assembly's resource names, with QxW, UxA and the
                                                        // ExternalAssembly location already set.
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    ne8.Reb.mpZ().xeq((LeN.XeU)6);
                                                    invalidLicense = true;
                                                }
                                            }
                                        }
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

                    // Scans files on disk when QmW is set and no key has been accepted yet.
                    // Statuses here go through EeN, the HDD channel.
                    if (license == null && settings.QmW)
                    {
                        ne8.Reb.mpZ().EeN((LeN.XeU)4);
                        ArrayList folders = new ArrayList();
                        try
                        {
                            // The first folder is k3L's directory when that file exists, otherwise
                            // the directory of RbG for the type's assembly. The second block adds
                            // RbG's directory too when both files exist and lie in different
                            // folders.
                            if (File.Exists(k3L()))
                            {
                                folders.Add(Path.GetDirectoryName(k3L()) + separator);
                            }
                            else if (oBd.YBA.RbG(type.Assembly).ToString().Length > 0
                                     && File.Exists(oBd.YBA.RbG(type.Assembly).ToString()))
                            {
                                folders.Add(Path.GetDirectoryName(oBd.YBA.RbG(type.Assembly).ToString()) + separator);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            if (File.Exists(k3L())
                                && oBd.YBA.RbG(type.Assembly).ToString().Length > 0
                                && File.Exists(oBd.YBA.RbG(type.Assembly).ToString())
                                && Path.GetDirectoryName(k3L()) != Path.GetDirectoryName(oBd.YBA.RbG(type.Assembly).ToString()))
                            {
                                folders.Add(Path.GetDirectoryName(oBd.YBA.RbG(type.Assembly).ToString()) + separator);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // The AppDomain base directory is added unless the same string is
                            // already listed. The earlier entries have the separator appended, so
                            // the comparison is against those extended strings.
                            if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory)
                                && folders.IndexOf(AppDomain.CurrentDomain.BaseDirectory) < 0)
                            {
                                folders.Add(AppDomain.CurrentDomain.BaseDirectory);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Folders stored as AppDomain data under the names lby(46538) and
                            // lby(46568) are added when they exist on disk.
                            if (AppDomain.CurrentDomain.GetData(oBd.YBA.lby(46538)) != null)
                            {
                                string folder = AppDomain.CurrentDomain.GetData(oBd.YBA.lby(46538)).ToString();
                                if (Directory.Exists(folder))
                                    folders.Add(folder + separator);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            if (AppDomain.CurrentDomain.GetData(oBd.YBA.lby(46568)) != null)
                            {
                                string folder = AppDomain.CurrentDomain.GetData(oBd.YBA.lby(46568)).ToString();
                                if (Directory.Exists(folder))
                                    folders.Add(folder + separator);
                            }
                        }
                        catch
                        {
                        }

                        // When aSs contains the separator, the text before the last one is a
                        // folder and the text after it is the file mask. The folder's tokens are
                        // replaced by the matching special folders, and exeToken by the directory
                        // of jBN's assembly. A leading separator (split 0) adds no folder but
                        // still trims the mask.
                        string pattern = settings.aSs;
                        if (pattern != null && pattern.Contains(separator))
                        {
                            try
                            {
                                int split = pattern.LastIndexOf(separator);
                                if (split > 0)
                                {
                                    string folder = pattern.Substring(0, split);
                                    folder = folder
                                        .Replace(oBd.YBA.lby(46720), Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))
                                        .Replace(oBd.YBA.lby(46758), Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                                    folder = folder.Replace(oBd.YBA.lby(46642), Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
                                    folder = folder.Replace(oBd.YBA.lby(46808), Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments));
                                    folder = folder.Replace(oBd.YBA.lby(46672), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                                    string exeToken = oBd.YBA.lby(46602);
                                    if (folder.Contains(exeToken))
                                        folder = folder.Replace(exeToken, Path.GetDirectoryName(typeof(jBN).Assembly.Location));
                                    folders.Add(folder);
                                }
                                if (split + 1 < pattern.Length)
                                    pattern = pattern.Substring(split + 1);
                            }
                            catch
                            {
                            }
                        }

                        for (int folderIndex = 0; folderIndex < folders.Count; folderIndex++)
                        {
                            try
                            {
                                // Directory.GetFiles applies the mask to each folder. A folder
                                // that is missing or unreadable throws, and that folder is skipped
                                // by the outer catch.
                                string[] files = Directory.GetFiles((string)folders[folderIndex], pattern);
                                try
                                {
                                    DateTime[] times = new DateTime[files.Length];
                                    for (int i = 0; i < files.Length; i++)
                                    {
                                        times[i] = new FileInfo(files[i]).LastWriteTime;
                                        if (times[i].Year >= 1600)
                                            times[i] = new FileInfo(files[i]).CreationTime;
                                    }
                                    // Array.Sort(keys, items) orders files by their times
                                    // ascending, and Reverse puts the newest first. The newest key
                                    // file is therefore tried first, and the first accepted one
                                    // wins.
                                    Array.Sort(times, files);
                                    Array.Reverse(files);
                                }
                                catch
                                {
                                }
                                for (int fileIndex = 0; fileIndex < files.Length; fileIndex++)
                                {
                                    try
                                    {
                                        CBc fileLicense = new CBc();
                                        data = new byte[0];
                                        byte[] fileData = new byte[0];
                                        try
                                        {
                                            FileStream stream = new FileStream(files[fileIndex], FileMode.Open, FileAccess.Read) { Position = 0L };
                                            byte[] content = new byte[stream.Length];
                                            stream.Read(content, 0, content.Length);
                                            stream.Close();
                                            fileData = content;
                                            data = DecryptLicenseData(content);
                                        }
                                        catch
                                        {
                                            data = new byte[0];
                                        }
                                        if (data.Length != 0)
                                        {
                                            if (fileLicense.yPO(data))
                                            {
                                                fileLicense.EP8(data);
                                                lastLicense = fileLicense;
                                                bool accepted = AcceptsUsage(fileLicense, context, false, ref lockFailed);
                                                if (accepted)
                                                    license = fileLicense;
                                                if (accepted)
                                                {
                                                    if (!MatchesLoadedAssembly(license))
                                                        license = null;
                                                    if (license == null)
                                                    {
                                                        ne8.Reb.mpZ().EeN((LeN.XeU)6);
                                                        invalidLicense = true;
                                                    }
                                                }
                                                if (accepted && license != null && fileLicense.cm7)
                                                {
                                                    LeN.XeU status;
                                                    if (!RunFloatingCheck(fileLicense, settings, fileData, out status))
                                                    {
                                                        ReportStatus(false, status);
                                                        failureStatus = status;
                                                        floatingFailed = true;
                                                        accepted = false;
                                                        license = null;
                                                    }
                                                }
                                                if (accepted && license != null && fileLicense.dPz
                                                    && !VerifyWithLicenseServer(fileLicense, settings, state, fileData, false, ref serverConfirmed))
                                                {
                                                    accepted = false;
                                                    license = null;
                                                }
                                                if (license != null)
                                                {
                                                    UxA = license.bm2 ? license.YmD : gxa;
                                                    if (fileData != null)
                                                        QxW = fileData;
                                                    ne8.Reb.mpZ().EeN((LeN.XeU)0);
                                                    ne8.Reb.mpZ().weE(Storage.ResourceLocation.HDD);
                                                    // At design time with Rmo set and a current
                                                    // LicenseManager context, the raw key bytes and the
                                                    // file path are passed to ne8.Reb.spk.
                                                    if (settings.Rmo
                                                        && LicenseManager.CurrentContext != null
                                                        && LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                                                    {
                                                        ne8.Reb.spk(QxW, files[fileIndex]);
                                                    }
                                                    // Stops scanning this folder's files once a file key
                                                    // has been accepted and its location recorded as
                                                    // HDD.
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                ne8.Reb.mpZ().EeN((LeN.XeU)6);
                                                invalidLicense = true;
                                            }
                                        }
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
            }

            // licensed starts true and becomes false only when an accepted license carries no
            // limit flags or lacks JmR. In both cases the grant at 1260 skips all limit checks.
            bool licenseApplied = false;
            bool licensed = true;
            // A successful server round trip updated iPx and jPL on state, so the state is saved
            // here before it is used any further.
            if (serverConfirmed)
            {
                g3x(ref state, type, true, null);
            }
            if (license != null)
            {
                try
                {
                    UxA = license.bm2 ? license.YmD : gxa;
                    licenseApplied = true;
                    // Copies the server, floating, hardware, attribute (USJ) and message-control
                    // fields from the license into the settings. From here on settings reflects
                    // the key rather than the built-in defaults.
                    settings.dPz = license.dPz;
                    settings.fmg = license.fmg;
                    settings.cm7 = license.cm7;
                    settings.dm9 = license.dm9;
                    settings.imk = license.imk;
                    settings.kmQ = license.kmQ;
                    settings.Fml = license.Fml;
                    settings.JmR = license.JmR;
                    settings.USJ = license.USJ;
                    settings.Ums = license.Ums;
                    settings.gmh = license.gmh;
                    settings.TmZ = license.TmZ;
                    settings.Mm5 = license.Mm5;
                    settings.tmJ = license.tmJ;
                    settings.Wmj = license.Wmj;
                    settings.pm4 = license.pm4;
                    settings.XmM = license.XmM;
                    settings.tm1 = license.tm1;
                }
                catch
                {
                }
                try
                {
                    if (!license.Lmt && !license.LmT && !license.imF && !license.EmY
                        && !license.fmr && !license.Xmb && !license.Amx)
                    {
                        licensed = false;
                    }
                    // Only a license with JmR set replaces the built-in limit flags and values
                    // with its own, including Amx and the date, day, execution, time and instance
                    // limits.
                    if (!license.JmR)
                    {
                        licensed = false;
                    }
                    else
                    {
                        settings.Amx = license.Amx;
                        settings.Lmt = license.Lmt;
                        settings.kmG = license.kmG;
                        settings.LmT = license.LmT;
                        settings.tmC = license.tmC;
                        settings.imF = license.imF;
                        settings.Pmn = license.Pmn;
                        settings.EmY = license.EmY;
                        settings.tmd = license.tmd;
                        settings.fmr = license.fmr;
                        settings.Om6 = license.Om6;
                        settings.Xmb = license.Xmb;
                        settings.Um3 = license.Um3;
                        settings.amq = license.amq;
                        settings.smB = license.smB;
                        settings.am8 = license.am8;
                        settings.Vmv = license.Vmv;
                        settings.jmX = license.jmX;
                        settings.Bmz = license.Bmz;
                        settings.kmN = license.kmN;
                        settings.tS7 = license.tS7;
                    }
                }
                catch
                {
                }
            }
            else
            {
                // With no accepted license, the license-derived fields are reset to defaults so
                // that nothing from a rejected candidate leaks into the published state.
                try
                {
                    settings.Ums = false;
                    settings.gmh = EBv.bWv;
                    settings.TmZ = false;
                    settings.Mm5 = false;
                    settings.tmJ = false;
                    settings.Wmj = false;
                    settings.pm4 = false;
                    settings.XmM = false;
                    settings.dPz = false;
                    settings.fmg = "";
                    settings.cm7 = false;
                    settings.dm9 = oBd.YBA.lby(46520);
                    settings.imk = string.Empty;
                    settings.kmQ = false;
                    settings.Fml = 0;
                    settings.tm1 = false;
                }
                catch
                {
                }
                // When fmm is not set, an unlicensed run is refused. If Yws is set, ExitTimer
                // fires after IwJ ms and then every 30000 ms, an optional message is shown, G3e
                // runs, and null is returned. With fmm set, the built-in limits below still apply.
                if (!settings.fmm)
                {
                    if (Yws)
                    {
                        ExitTimer.Timer = new System.Threading.Timer(
                            new System.Threading.TimerCallback(new ExitTimer().OnTimer), null, IwJ, 30000);
                    }
                    if (settings.Vmf)
                    {
                        string message = settings.cmu;
                        try
                        {
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                f3S(Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                        catch
                        {
                        }
                        ShowMessage(message);
                    }
                    try
                    {
                        G3e(i3f(), 1);
                    }
                    catch
                    {
                    }
                    return null;
                }
            }

            try
            {
                // A limited license with Amx set has all its other limits cleared and given fixed
                // defaults (28 days, 20 runs, 10, 60, 1 instance) with the date set to now. The
                // Amx branch at 1267 then returns before any counter check.
                if (licensed && settings.Amx)
                {
                    settings.Lmt = false;
                    settings.kmG = DateTime.Now;
                    settings.LmT = false;
                    settings.tmC = 28;
                    settings.imF = false;
                    settings.Pmn = 20;
                    settings.EmY = false;
                    settings.tmd = 10;
                    settings.fmr = false;
                    settings.Om6 = 60;
                    settings.Xmb = false;
                    settings.Um3 = 1;
                }
            }
            catch
            {
            }

            try
            {
                if (licenseApplied)
                {
                    // Status priority after a search: an applied license reports 2, or 1 when tm1
                    // is set or it had no limits. Without a license under Amx, the failure reason
                    // is chosen in order. For example, lockFailed with invalidLicense also set
                    // reports 5.
                    if (licensed && !settings.tm1)
                        ne8.Reb.mpZ().Oef((LeN.XeU)2);
                    else
                        ne8.Reb.mpZ().Oef((LeN.XeU)1);
                }
                else if (settings.Amx)
                {
                    if (stateLocked)
                        ne8.Reb.mpZ().Oef((LeN.XeU)8);
                    else if (lockFailed)
                        ne8.Reb.mpZ().Oef((LeN.XeU)5);
                    else if (invalidLicense)
                        ne8.Reb.mpZ().Oef((LeN.XeU)6);
                    else if (floatingFailed)
                        ne8.Reb.mpZ().Oef(failureStatus);
                    else
                        ne8.Reb.mpZ().Oef((LeN.XeU)4);
                }
                else if (licensed)
                {
                    ne8.Reb.mpZ().Oef((LeN.XeU)2);
                }
                else
                {
                    ne8.Reb.mpZ().Oef((LeN.XeU)0);
                }
                // Mirrors the final status onto the channel that matches the winning key's
                // location: EeN for HDD, xeq for ExternalAssembly. Inbuilt gets no mirror.
                if (ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.HDD)
                    ne8.Reb.mpZ().EeN(ne8.Reb.mpZ().iee());
                if (ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.ExternalAssembly)
                    ne8.Reb.mpZ().xeq(ne8.Reb.mpZ().iee());
            }
            catch (Exception)
            {
            }

            try
            {
                // Publishes the effective limits. The running counters are zeroed here and
                // overwritten with the saved values at 1410, but only when execution reaches that
                // point.
                ne8.Reb.mpZ().gfS(settings.Amx);
                ne8.Reb.mpZ().Ufc(settings.imF);
                ne8.Reb.mpZ().Executions = settings.Pmn;
                ne8.Reb.mpZ().If0(0);
                ne8.Reb.mpZ().pfs(settings.Lmt);
                ne8.Reb.mpZ().ExpirationDate = settings.kmG;
                ne8.Reb.mpZ().jf5(settings.LmT);
                ne8.Reb.mpZ().ExpirationDays = settings.tmC;
                ne8.Reb.mpZ().tfD(0);
                ne8.Reb.mpZ().Ofn(settings.fmr);
                ne8.Reb.mpZ().GlobalTime = settings.Om6;
                ne8.Reb.mpZ().ffb(0);
                ne8.Reb.mpZ().JfW(settings.Xmb);
                ne8.Reb.mpZ().Instances = settings.Um3;
                ne8.Reb.mpZ().jfT(settings.EmY);
                ne8.Reb.mpZ().Runtime = settings.tmd;
                ne8.Reb.mpZ().ofN().Clear();
                // The attribute dictionary comes from the merged settings when a license won.
                // Otherwise it comes from the last candidate that decrypted and passed yPO, even
                // if that candidate was rejected.
                IDictionaryEnumerator entries = null;
                if (license != null)
                    entries = settings.USJ.GetEnumerator();
                else if (lastLicense != null)
                    entries = lastLicense.USJ.GetEnumerator();
                if (entries != null)
                {
                    while (entries.MoveNext())
                    {
                        ne8.Reb.mpZ().ofN().Add(entries.Key.ToString(), entries.Value.ToString());
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                ne8.Reb.mpZ().neV(settings.dPz);
                ne8.Reb.mpZ().LicenseServer = settings.fmg;
                ne8.Reb.mpZ().FloatingLicense = settings.cm7;
                ne8.Reb.mpZ().yeL(settings.dm9);
                ne8.Reb.mpZ().HardwareID = settings.gmh;
                ne8.Reb.mpZ().afp(settings.Ums);
                ne8.Reb.mpZ().jfz(settings.TmZ);
                ne8.Reb.mpZ().aOk(settings.Mm5);
                ne8.Reb.mpZ().bfK(settings.tmJ);
                ne8.Reb.mpZ().Dfu(settings.Wmj);
                ne8.Reb.mpZ().TOJ(settings.XmM);
                ne8.Reb.mpZ().fO4(settings.pm4);
                ne8.Reb.mpZ().bOR(settings.Fml);
                ne8.Reb.mpZ().WO1(settings.JmR);
                T3u(true);
                // All four enforcement timers are stopped here. Only the limit path at 1583
                // restarts them, so every earlier return leaves them stopped.
                if (UsageCountTimer.Instance != null)
                    UsageCountTimer.Instance.Stop();
                if (LockTimer.Instance != null)
                    LockTimer.Instance.Stop();
                if (ExpirationDateTimer.Instance != null)
                    ExpirationDateTimer.Instance.Stop();
                if (TrialDaysTimer.Instance != null)
                    TrialDaysTimer.Instance.Stop();
            }
            catch (Exception)
            {
            }

            // An accepted license without limit flags, or without JmR, is cached and returned
            // without touching the trial counters.
            if (!licensed)
            {
                Qxb[type.Assembly.FullName] = true;
                ax3[type.Assembly.FullName] = new iei(this, "");
                return new iei(this, "");
            }

            if (settings.Amx)
            {
                if (settings.amq && !settings.tm1)
                    ShowMessage(settings.smB);
                Qxb[type.Assembly.FullName] = true;
                ax3[type.Assembly.FullName] = new iei(this, "");
                return new iei(this, "");
            }

            if (settings.Xmb)
            {
                try
                {
                    // Counts running processes with this process's name. With Um3 1 and two copies
                    // running, 2 > 1 triggers: Kmi is shown with EBv.rP4 replaced by "1", and if
                    // zmP is set, G3e runs and null is returned.
                    if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > settings.Um3)
                    {
                        if (settings.WmO)
                        {
                            string message = settings.Kmi;
                            message = message.Replace(EBv.rP4, settings.Um3.ToString());
                            ShowLimitMessage(settings, message);
                        }
                        if (settings.zmP)
                        {
                            try
                            {
                                G3e(i3f(), 1);
                            }
                            catch
                            {
                            }
                            return null;
                        }
                    }
                }
                catch
                {
                }
            }

            try
            {
                T3u(true);
                // With a non-empty UxA, the state is reloaded through all five helpers in sequence
                // on the same ref variable. Unlike the loop at 311, no dPP comparison is made
                // here.
                if (UxA != null && UxA.Length > 0)
                {
                    state = null;
                    e3Y(ref state, EBv.hWp, true);
                    r3r(ref state, type, null);
                    h3b(ref state, EBv.xWX, true);
                    e3Y(ref state, EBv.LW8, true);
                    h3b(ref state, EBv.iWN, true);
                }
                if (state == null)
                    state = new iBq();
            }
            catch
            {
            }
            try
            {
                // Raising dPP makes this save the newest copy. The reconciliation at 311 then
                // prefers it over any older copy left in another location.
                state.dPP++;
            }
            catch
            {
                state.dPP = 0ul;
            }

            // Only the date part is compared. Trial days grow by the whole days since the last
            // run: OP3 on the 3rd and today the 5th add 2. When the clock goes backwards nothing
            // is added, but OP3 still moves to today.
            DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            if (settings.LmT && today.CompareTo(state.OP3) > 0)
            {
                state.vPW = state.vPW + Math.Abs(today.Subtract(state.OP3).Days);
            }
            state.OP3 = today;
            // Under a date limit, fPb keeps the latest date ever seen, so setting the clock back
            // does not undo it. Without a date limit, fPb simply follows today.
            if (!settings.Lmt || DateTime.Compare(today, state.fPb) >= 0)
            {
                state.fPb = today;
            }
            if (settings.imF)
            {
                state.APw++;
            }

            // limitChecks counts the enabled limits and limitsReached counts those hit. With Jmw,
            // every limit must be hit; without it, any one hit expires. For example, time and
            // executions enabled with only executions hit gives 2 and 1: expired without Jmw,
            // still running with Jmw.
            int limitChecks = 0;
            int limitsReached = 0;
            bool dateExpired = false;
            bool daysExpired = false;
            bool executionsExpired = false;
            bool timeExpired = false;
            try
            {
                // EmY with Jmw adds a check that is never counted as reached. Under Jmw the expiry
                // test at 1452 can then never pass while EmY is set.
                if (settings.EmY && settings.Jmw)
                {
                    limitChecks++;
                }
                if (settings.fmr)
                {
                    limitChecks++;
                    // Thresholds differ: time expires at VPo >= Om6 and the date at fPb >= kmG,
                    // while executions and days expire only above the limit. With Pmn 20, the 21st
                    // run expires.
                    if (state.VPo >= settings.Om6)
                    {
                        limitsReached++;
                        timeExpired = true;
                    }
                }
                if (settings.imF)
                {
                    limitChecks++;
                    if (state.APw > settings.Pmn)
                    {
                        limitsReached++;
                        executionsExpired = true;
                    }
                }
                if (settings.LmT)
                {
                    limitChecks++;
                    if (state.vPW > settings.tmC)
                    {
                        limitsReached++;
                        daysExpired = true;
                    }
                }
                if (settings.Lmt)
                {
                    limitChecks++;
                    if (state.fPb >= settings.kmG)
                    {
                        limitsReached++;
                        dateExpired = true;
                    }
                }
            }
            catch
            {
            }

            try
            {
                // Once runs exceed the limit by more than one and the expiry rule holds, the
                // status is reported. With zmP set, APw is stepped back: with Pmn 20, a stored 22
                // becomes 21 and does not keep climbing on each refused start.
                if (settings.imF && executionsExpired && state.APw > settings.Pmn + 1
                    && ((settings.Jmw && limitChecks == limitsReached) || (!settings.Jmw && limitsReached > 0)))
                {
                    ReportLimitStatus(settings);
                    if (settings.zmP)
                        state.APw--;
                }
                // Publishes the updated counters and saves the state with g3x. This happens before
                // any expiry exit, so the increments above persist even on a refused run.
                ne8.Reb.mpZ().If0(state.APw);
                ne8.Reb.mpZ().tfD(state.vPW);
                ne8.Reb.mpZ().ffb(state.VPo);
                g3x(ref state, type, true, null);
            }
            catch
            {
            }

            try
            {
                // Fills the smB reminder: EBv tokens become the date limit, the current time, days
                // used, allowed and left, runs used, allowed and left, and minutes used, allowed
                // and left. Each remaining count is clamped at 0. With tmC 30 and vPW 12, days
                // left shows 18.
                if (settings.amq && !settings.tm1)
                {
                    string message = settings.smB.Replace(EBv.IPQ, settings.kmG.ToString());
                    message = message.Replace(EBv.xPs, DateTime.Now.ToString());
                    int daysLeft = settings.tmC - state.vPW;
                    if (daysLeft < 0)
                        daysLeft = 0;
                    message = message
                        .Replace(EBv.KWz, state.vPW.ToString())
                        .Replace(EBv.bPk, settings.tmC.ToString())
                        .Replace(EBv.yP7, daysLeft.ToString());
                    int executionsLeft = settings.Pmn - state.APw;
                    if (executionsLeft < 0)
                        executionsLeft = 0;
                    message = message
                        .Replace(EBv.cPJ, state.APw.ToString())
                        .Replace(EBv.XPZ, settings.Pmn.ToString())
                        .Replace(EBv.yP5, executionsLeft.ToString());
                    int minutesLeft = settings.Om6 - state.VPo;
                    if (minutesLeft < 0)
                        minutesLeft = 0;
                    ShowMessage(message
                        .Replace(EBv.FPM, state.VPo.ToString())
                        .Replace(EBv.jP2, settings.Om6.ToString())
                        .Replace(EBv.FP9, minutesLeft.ToString()));
                }
            }
            catch
            {
            }

            // Only the first expired limit is acted on, in the order date, days, executions, time.
            // Each reports its status, shows its message if its flag is set, and exits with null
            // when zmP is set. Otherwise it falls to the grant at 1578, and no timers are started.
            if ((settings.Jmw && limitChecks <= limitsReached) || (!settings.Jmw && limitsReached > 0))
            {
                if (dateExpired)
                {
                    try
                    {
                        ReportLimitStatus(settings);
                        if (settings.fmL)
                        {
                            string message = settings.bma;
                            message = message.Replace(EBv.IPQ, settings.kmG.ToString());
                            message = message.Replace(EBv.xPs, DateTime.Now.ToString());
                            ShowLimitMessage(settings, message);
                        }
                        if (settings.zmP)
                        {
                            try
                            {
                                G3e(i3f(), 1);
                            }
                            catch
                            {
                            }
                            return null;
                        }
                    }
                    catch
                    {
                    }
                }
                else if (daysExpired)
                {
                    try
                    {
                        ReportLimitStatus(settings);
                        if (settings.amS)
                        {
                            int daysLeft = settings.tmC - state.vPW;
                            if (daysLeft < 0)
                                daysLeft = 0;
                            string message = settings.XmA;
                            message = message.Replace(EBv.KWz, state.vPW.ToString());
                            message = message.Replace(EBv.bPk, settings.tmC.ToString());
                            message = message.Replace(EBv.yP7, daysLeft.ToString());
                            ShowLimitMessage(settings, message);
                        }
                        if (settings.zmP)
                        {
                            try
                            {
                                G3e(i3f(), 1);
                            }
                            catch
                            {
                            }
                            return null;
                        }
                    }
                    catch
                    {
                    }
                }
                else if (executionsExpired)
                {
                    try
                    {
                        ReportLimitStatus(settings);
                        if (settings.JmH)
                        {
                            int executionsLeft = settings.Pmn - state.APw;
                            if (executionsLeft < 0)
                                executionsLeft = 0;
                            string message = settings.LmE;
                            message = message.Replace(EBv.cPJ, state.APw.ToString());
                            message = message.Replace(EBv.XPZ, settings.Pmn.ToString());
                            message = message.Replace(EBv.yP5, executionsLeft.ToString());
                            ShowLimitMessage(settings, message);
                        }
                        if (settings.zmP)
                        {
                            try
                            {
                                G3e(i3f(), 1);
                            }
                            catch
                            {
                            }
                            return null;
                        }
                    }
                    catch
                    {
                    }
                }
                else if (timeExpired)
                {
                    try
                    {
                        ReportLimitStatus(settings);
                        if (settings.tmp)
                        {
                            int minutesLeft = settings.Om6 - state.VPo;
                            if (minutesLeft < 0)
                                minutesLeft = 0;
                            string message = settings.dmV;
                            message = message.Replace(EBv.FPM, state.VPo.ToString());
                            message = message.Replace(EBv.jP2, settings.Om6.ToString());
                            message = message.Replace(EBv.FP9, minutesLeft.ToString());
                            ShowLimitMessage(settings, message);
                        }
                        if (settings.zmP)
                        {
                            try
                            {
                                G3e(i3f(), 1);
                            }
                            catch
                            {
                            }
                            return null;
                        }
                    }
                    catch
                    {
                    }
                }
                Qxb[type.Assembly.FullName] = true;
                ax3[type.Assembly.FullName] = new iei(this, "");
                return new iei(this, "");
            }

            // One ViolationCounter with the check and hit totals is shared by every timer started
            // below, so each timer sees the same totals.
            ViolationCounter limits = new ViolationCounter();
            limits.Threshold = limitChecks;
            limits.Count = limitsReached;
            if (settings.fmr)
            {
                if (UsageCountTimer.Instance != null)
                    UsageCountTimer.Instance.Stop();
                // The usage-time timer gets the settings, state, type and the PxX/exN arrays. It
                // first fires after 60000 ms and then every 60000 ms.
                UsageCountTimer.Instance = new UsageCountTimer(settings, state, type, PxX, exN);
                UsageCountTimer.Instance.Counter = limits;
                UsageCountTimer.Instance.Timer = new System.Threading.Timer(
                    new System.Threading.TimerCallback(UsageCountTimer.Instance.OnTimer), null, 60000, 60000);
            }
            else if (UsageCountTimer.Instance != null)
            {
                UsageCountTimer.Instance.Stop();
            }

            if (settings.EmY)
            {
                if (LockTimer.Instance != null)
                    LockTimer.Instance.Stop();
                LockTimer.Instance = new LockTimer(settings, type.Assembly);
                LockTimer.Instance.Counter = limits;
                // The LockTimer period is tmd minutes in milliseconds: tmd 10 gives 600000 ms for
                // both the due time and the period.
                LockTimer.Instance.Timer = new System.Threading.Timer(
                    new System.Threading.TimerCallback(LockTimer.Instance.OnTimer), null, settings.tmd * 60000, settings.tmd * 60000);
            }
            else if (LockTimer.Instance != null)
            {
                LockTimer.Instance.Stop();
            }

            try
            {
                // The date and trial-day timers start only for limits that have not yet expired. A
                // limit that is already expired but not fatal gets no timer.
                if (settings.Lmt && !dateExpired)
                {
                    if (ExpirationDateTimer.Instance != null)
                        ExpirationDateTimer.Instance.Stop();
                    ExpirationDateTimer.Instance = new ExpirationDateTimer(settings, state, type, PxX, exN);
                    ExpirationDateTimer.Instance.Counter = limits;
                    ExpirationDateTimer.Instance.Timer = new System.Threading.Timer(
                        new System.Threading.TimerCallback(ExpirationDateTimer.Instance.OnTimer), null, 60000, 60000);
                }
                if (settings.LmT && !daysExpired)
                {
                    if (TrialDaysTimer.Instance != null)
                        TrialDaysTimer.Instance.Stop();
                    TrialDaysTimer.Instance = new TrialDaysTimer(settings, state, type, PxX, exN);
                    TrialDaysTimer.Instance.Counter = limits;
                    TrialDaysTimer.Instance.Timer = new System.Threading.Timer(
                        new System.Threading.TimerCallback(TrialDaysTimer.Instance.OnTimer), null, 60000, 60000);
                }
            }
            catch
            {
            }

            Qxb[type.Assembly.FullName] = true;
            ax3[type.Assembly.FullName] = new iei(this, "");
            return new iei(this, "");
        }

        /// <summary>
        /// CBC-decrypts data with the current PxX/exN arrays and returns the plaintext. Input that
        /// is not valid ciphertext for this key makes FlushFinalBlock throw. Every caller wraps
        /// this call, treating a throw as a key that could not be read.
        /// </summary>
        private byte[] DecryptLicenseData(byte[] data)
        {
            SymmetricAlgorithm algorithm = oBd.YBA.MbI();
            algorithm.Mode = CipherMode.CBC;
            ICryptoTransform decryptor = algorithm.CreateDecryptor(PxX, exN);
            MemoryStream output = new MemoryStream();
            CryptoStream stream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
            stream.Write(data, 0, data.Length);
            stream.FlushFinalBlock();
            byte[] result = output.ToArray();
            output.Close();
            stream.Close();
            return result;
        }

        /// <summary>
        /// Sends a status to xeq for externally stored keys (saved context key or embedded
        /// resource) and to EeN for explicit or file keys.
        /// </summary>
        private static void ReportStatus(bool external, LeN.XeU status)
        {
            if (external)
                ne8.Reb.mpZ().xeq(status);
            else
                ne8.Reb.mpZ().EeN(status);
        }

        /// <summary>
        /// KPv at runtime switches off the Ums hardware lock before it is tested. A lock failure in
        /// M3n reports status 5 and sets lockFailed. Runtime use needs kPK and design-time use
        /// needs HPB, otherwise status 0 is reported. A candidate with KmU set is refused whatever
        /// else passed.
        /// </summary>
        private bool AcceptsUsage(CBc candidate, LicenseContext context, bool external, ref bool lockFailed)
        {
            bool accepted = true;
            if (candidate.KPv && context != null && context.UsageMode == LicenseUsageMode.Runtime)
            {
                candidate.Ums = false;
            }
            if (candidate.Ums)
            {
                bool ignored = false;
                if (!M3n(candidate.Fml, candidate, ref ignored, ref ignored, ref ignored, ref ignored, ref ignored, ref ignored))
                {
                    ReportStatus(external, (LeN.XeU)5);
                    accepted = false;
                    lockFailed = true;
                }
            }
            if (accepted && context != null)
            {
                if (context.UsageMode == LicenseUsageMode.Runtime && !candidate.kPK)
                {
                    ReportStatus(external, (LeN.XeU)0);
                    accepted = false;
                }
                if (context.UsageMode == LicenseUsageMode.Designtime && !candidate.HPB)
                {
                    ReportStatus(external, (LeN.XeU)0);
                    accepted = false;
                }
            }
            if (candidate.KmU)
            {
                accepted = false;
            }
            return accepted;
        }

        /// <summary>
        /// True when at least one assembly loaded in the current AppDomain satisfies every
        /// attribute entry of the license. No loaded assemblies means false.
        /// </summary>
        private bool MatchesLoadedAssembly(CBc license)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assemblies.Length; i++)
            {
                if (MatchesAssemblyAttributes(license, assemblies[i]))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Every entry of license.USJ must hold; a key matching none of the known names is ignored,
        /// and an empty dictionary matches. Most keys compare one attribute of the given assembly
        /// for equality through p3W.
        /// </summary>
        private bool MatchesAssemblyAttributes(CBc license, Assembly assembly)
        {
            bool matches = true;
            IDictionaryEnumerator entries = license.USJ.GetEnumerator();
            while (entries.MoveNext())
            {
                string key = entries.Key.ToString();
                string value = entries.Value.ToString();
                if (key == EBv.lWa)
                {
                    string version = p3W(typeof(jBN).Assembly, typeof(AssemblyVersionAttribute));
                    if (value.Contains(oBd.YBA.lby(46514)))
                        value = value.Substring(0, value.IndexOf(oBd.YBA.lby(46514)));
                    if (version.IndexOf(value) != 0)
                        matches = false;
                }
                else if (key == EBv.WWE)
                {
                    if (p3W(assembly, typeof(AssemblyCopyrightAttribute)) != value)
                        matches = false;
                }
                else if (key == EBv.YWu)
                {
                    if (p3W(assembly, typeof(AssemblyTrademarkAttribute)) != value)
                        matches = false;
                }
                else if (key == EBv.jWi)
                {
                    if (p3W(assembly, typeof(AssemblyCompanyAttribute)) != value)
                        matches = false;
                }
                else if (key == EBv.UWV)
                {
                    if (p3W(assembly, typeof(AssemblyProductAttribute)) != value)
                        matches = false;
                }
                else if (key == EBv.WWK)
                {
                    if (p3W(assembly, typeof(AssemblyDescriptionAttribute)) != value)
                        matches = false;
                }
                else if (key == EBv.VWB)
                {
                    if (p3W(assembly, typeof(AssemblyTitleAttribute)) != value)
                        matches = false;
                }
                else if (key == EBv.EWA)
                {
                    if (p3W(assembly, typeof(AssemblyName)) != value)
                        matches = false;
                }
            }
            return matches;
        }

        /// <summary>
        /// status starts at 0 and is set by the chosen check. A kmQ license uses F3C, and any other
        /// license uses o3y with the raw encrypted payload.
        /// </summary>
        private bool RunFloatingCheck(CBc candidate, CBc settings, byte[] payload, out LeN.XeU status)
        {
            status = (LeN.XeU)0;
            if (candidate.kmQ)
            {
                string reply = "";
                return F3C(PxX, exN, candidate, settings, ref status, false, true, out reply, null);
            }
            return o3y(PxX, exN, payload, candidate, settings, ref status, false);
        }

        private bool VerifyWithLicenseServer(CBc candidate, CBc settings, iBq state, byte[] payload, bool external, ref bool serverConfirmed)
        {
            // Grace period: when Tm0 is set and the last server check did not fail, the server is
            // skipped while fewer than mmI days have passed since iPx. With mmI 28 and a success
            // 10 days ago, this returns true. Math.Abs also counts a future iPx as elapsed time.
            if (candidate.Tm0 && !state.jPL)
            {
                TimeSpan elapsed = DateTime.Now - state.iPx;
                if (Math.Abs(elapsed.TotalDays) < candidate.mmI)
                    return true;
            }
            bool confirmed;
            try
            {
                confirmed = ConfirmWithLicenseServer(candidate.fmg, payload, settings, state);
            }
            catch (Exception)
            {
                confirmed = false;
            }
            // A failure, including a network exception, reports status 7 and sets jPL, so the next
            // call cannot use the grace period and must reach the server again.
            if (confirmed)
            {
                serverConfirmed = true;
                return true;
            }
            ReportStatus(external, (LeN.XeU)7);
            state.jPL = true;
            return false;
        }

        private bool ConfirmWithLicenseServer(string server, byte[] payload, CBc settings, iBq state)
        {
            HttpLicenseChannel client = new HttpLicenseChannel(server);
            // The request is 16 random bytes followed by the payload. The reply must decrypt, pass
            // yPO, and echo the same 16 bytes at the start of its body, so an old or unrelated
            // reply is refused.
            byte[] challenge = new byte[16];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(challenge);
            }
            byte[] request = new byte[payload.Length + 16];
            Array.Copy(challenge, 0, request, 0, challenge.Length);
            Array.Copy(payload, 0, request, challenge.Length, payload.Length);
            byte[] reply = DecryptLicenseData(client.Send(request));
            if (!settings.yPO(reply))
                return false;
            MemoryStream replyStream = new MemoryStream(reply);
            BinaryReader reader = new BinaryReader(replyStream);
            replyStream.Position = 0L;
            // The reply uses the same layout as load mode: an Int32 length, a header of that
            // length, then the body. A body shorter than 17 bytes throws here, which the caller
            // turns into a failed check.
            byte[] header = reader.ReadBytes(reader.ReadInt32());
            byte[] body = reader.ReadBytes((int)(replyStream.Length - 4L - header.Length));
            reader.Close();
            if (Convert.ToBase64String(request, 0, 16) != Convert.ToBase64String(body, 0, 16))
                return false;
            // The byte after the echoed challenge carries the verdict: 0 refuses. Any other value
            // records the time in iPx and clears jPL, which restarts the grace period.
            if (body[16] == 0)
                return false;
            state.iPx = DateTime.Now;
            state.jPL = false;
            return true;
        }

        private void ReportLimitStatus(CBc settings)
        {
            // tm1 selects status 12 instead of 3. The status is then mirrored to the HDD or
            // ExternalAssembly channel, as at 1185.
            if (settings.tm1)
                ne8.Reb.mpZ().Oef((LeN.XeU)12);
            else
                ne8.Reb.mpZ().Oef((LeN.XeU)3);
            if (ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.HDD)
                ne8.Reb.mpZ().EeN(ne8.Reb.mpZ().iee());
            if (ne8.Reb.mpZ().Jea() == Storage.ResourceLocation.ExternalAssembly)
                ne8.Reb.mpZ().xeq(ne8.Reb.mpZ().iee());
        }

        private void ShowLimitMessage(CBc settings, string message)
        {
            // f3S is called with the process main window handle only on Windows, and only when zmP
            // is set, meaning the caller is about to exit after the message.
            if (settings.zmP)
            {
                try
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        f3S(Process.GetCurrentProcess().MainWindowHandle, false);
                }
                catch
                {
                }
            }
            ShowMessage(message);
        }
    }
}
