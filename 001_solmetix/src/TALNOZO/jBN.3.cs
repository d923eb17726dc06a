/*
 * Builds machine identification strings for a LicenseProvider subclass, and holds helpers for
 * reading assembly metadata, finding the running program's path and showing a message. On Windows,
 * M3p, S3N and G3a each assemble six dash-separated hex groups. An enabled group comes from bytes
 * of oBd.YBA.Mbh applied to one machine value; a disabled group comes from bytes of Mbh applied to
 * the id built so far. All three run under a lock on dx6 and can instead reshape a long enough
 * cached id through a3A. Y3X picks S3N or G3a by PlatformId, and off Windows every id method ends
 * in M3p, which derives one id from the OS machine id and then keeps returning it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TALNOZO
{
    internal partial class jBN : LicenseProvider
    {
        /// <summary>
        /// Used by M3p when no machine id file exists or the files read back empty, so every such
        /// machine then hashes the same text.
        /// </summary>
        private const string FallbackMachineId = "MACHINE_ID_PLACEHOLDER";

        /// <summary>
        /// Returned by A38; Y3X compares it with "0206" to choose between S3N and G3a.
        /// </summary>
        private const string PlatformId = "PLATFORM_ID_PLACEHOLDER";

        /// <summary>
        /// Returns a text property of the first attribute of the given kind on the assembly, or ""
        /// for a kind not handled below. AssemblyVersionAttribute and AssemblyName are not read as
        /// attributes; they select the version and simple name from the assembly's name.
        /// </summary>
        private string p3W(Assembly assembly, Type attributeType)
        {
            // A missing attribute makes the [0] index throw, and a null property makes ToString
            // throw; the catch turns both into an empty string.
            try
            {
                if (attributeType == typeof(AssemblyCompanyAttribute))
                {
                    return ((AssemblyCompanyAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Company.ToString();
                }
                else if (attributeType == typeof(AssemblyCopyrightAttribute))
                {
                    return ((AssemblyCopyrightAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Copyright.ToString();
                }
                else if (attributeType == typeof(AssemblyDescriptionAttribute))
                {
                    return ((AssemblyDescriptionAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Description.ToString();
                }
                else if (attributeType == typeof(AssemblyProductAttribute))
                {
                    return ((AssemblyProductAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Product.ToString();
                }
                else if (attributeType == typeof(AssemblyTitleAttribute))
                {
                    return ((AssemblyTitleAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Title.ToString();
                }
                else if (attributeType == typeof(AssemblyTrademarkAttribute))
                {
                    return ((AssemblyTrademarkAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Trademark.ToString();
                }
                else if (attributeType == typeof(AssemblyVersionAttribute))
                {
                    return assembly.GetName().Version.ToString().Replace("1.", "").Replace(".0.0", "");
                }
                else if (attributeType == typeof(AssemblyName))
                {
                    // AssemblyName is not an attribute type; passing its Type is how a caller asks
                    // for the assembly's simple name.
                    return assembly.GetName().Name;
                }
            }
            catch
            {
                return "";
            }
            // Reached for any attribute type not matched above.
            return "";
        }
        /// <summary>
        /// Calls b3P only on Windows, with a zero handle, the message, an empty string and 0; on
        /// other platforms the message is dropped.
        /// </summary>
        internal static void B3m(string message)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                b3P(System.IntPtr.Zero, message, "", 0);
            }
        }
        /// <summary>
        /// Prefers a handler found in jBN's own assembly and falls back to B3m. Every exception is
        /// swallowed, so the caller never sees one from here.
        /// </summary>
        internal static void ShowMessage(string message)
        {
            try
            {
                try
                {
                    Type[] Attributes;
                    // Scans every type in the assembly that declares jBN, not the entry assembly.
                    Attributes = typeof(jBN).Assembly.GetTypes();
                    for (int i = 0; i < Attributes.Length; i++)
                    {
                        foreach (Attribute o in Attributes[i].GetCustomAttributes(false))
                        {
                            // The attribute is matched by its full type name as a string, so no
                            // compile-time reference to that attribute type is needed.
                            if (o.GetType().FullName == "YeO.XeY")
                            {
                                // Invokes the method Goo on the marked type with the message as
                                // its only argument and a null target, so no instance is created.
                                // The first match wins and the B3m fallback is skipped.
                                Attributes[i].InvokeMember("Goo", BindingFlags.InvokeMethod, null, null, new object[] { message });
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex4)
                {
                }
                // Reached when no type carries the marker, or when the scan or the invocation
                // threw.
                try
                {
                    B3m(message);
                }
                catch (Exception ex5)
                {
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Returns the running program's path, computed once into xw5, or "" on any failure. A file
        /// code base becomes a local path through H3O; any other scheme is kept as the full URI
        /// text.
        /// </summary>
        private static string k3L()
        {
            try
            {
                if (jBN.xw5 == null)
                {
                    // GetEntryAssembly returns null when the process was not started from a
                    // managed entry point, and that case takes the native branch.
                    Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
                    if (entryAssembly == null)
                    {
                        try
                        {
                            System.Text.StringBuilder lpFilename = new System.Text.StringBuilder(260);

                            jBN.v3H(IntPtr.Zero, lpFilename, lpFilename.Capacity);

                            // The buffer text is normalized with GetFullPath and cached before
                            // returning.
                            xw5 = System.IO.Path.GetFullPath(lpFilename.ToString());
                            return xw5;
                        }
                        catch
                        {
                            string path5 = entryAssembly.EscapedCodeBase;
                            Uri uri5 = new Uri(path5);
                            if (uri5.Scheme == "file")
                            {
                                xw5 = H3O(path5);
                            }
                            else
                            {
                                jBN.xw5 = uri5.ToString();
                            }
                        }

                    }
                    else
                    {
                        // EscapedCodeBase is URI text, such as a file: URI, not a plain path.
                        string path6 = entryAssembly.EscapedCodeBase;
                        Uri uri6 = new Uri(path6);
                        if (uri6.Scheme == "file")
                        {
                            xw5 = H3O(path6);
                        }
                        else
                        {
                            jBN.xw5 = uri6.ToString();
                        }
                    }
                }
                // Later calls skip all of the above and return the cached xw5.
                return jBN.xw5;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Uri treats the text after '#' as a fragment, and LocalPath leaves it out. Appending
        /// Fragment keeps a path that contains '#' from being cut short at that character.
        /// </summary>
        internal static string H3O(string url)
        {
            Uri uri = new Uri(url);
            return uri.LocalPath + uri.Fragment;
        }
        /// <summary>
        /// Returns a six-group machine id. Off Windows the flags are ignored: the id comes from the
        /// OS machine id and is built once. On Windows the flags choose, group by group, whether a
        /// machine value or the text built so far feeds Mbh, and useCached lets a TxK of at least
        /// 29 characters be reshaped by a3A.
        /// </summary>
        internal static string M3p(bool includeA, bool includeB, bool includeC, bool includeD, bool includePath, bool includeE, bool useCached)
        {
            // The non-Windows branch below sets Qw4 after filling lwM; once it is set, a call
            // returns that id whatever its arguments.
            if (Qw4)
            {
                return jBN.lwM;
            }


            string machineId = "";

            // On Windows none of these branches run and machineId stays empty; that path never
            // uses it.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                machineId = MacHardware.GetSerialNumber();
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {

                // The text is hashed exactly as read, with no trimming, so a trailing newline in
                // the file becomes part of the hashed input.
                string UF = "/etc/machine-id";
                if (File.Exists(UF))
                {
                    machineId = File.ReadAllText(UF);
                }
                // A missing or empty first file falls through to the D-Bus copy, and then to
                // FallbackMachineId.
                if (machineId.Length == 0)
                {
                    UF = "/var/lib/dbus/machine-id";
                    if (File.Exists(UF))
                    {
                        machineId = File.ReadAllText(UF);
                    }
                }
                if (machineId.Length == 0)
                {
                    machineId = FallbackMachineId;
                }
            }
            else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {


                // Platforms other than Windows, Linux and macOS try only the D-Bus path.
                string UF = "/var/lib/dbus/machine-id";
                if (File.Exists(UF))
                {
                    machineId = File.ReadAllText(UF);
                }
                if (machineId.Length == 0)
                {
                    machineId = FallbackMachineId;
                }
            }

            // Each group here has two hex parts. The first group takes bytes 3 and 11 of Mbh over
            // machineId alone; the other five take bytes 6 and 8 of Mbh over machineId joined with
            // a fixed suffix, so the groups differ although they share one source.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                byte[] idHash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(machineId));
                // X formatting writes a byte without leading zeros, so byte 10 becomes "A" and
                // byte 255 becomes "FF"; a group can be two to four characters long.
                string abc = idHash[3].ToString("X");
                abc += idHash[11].ToString("X") + "-";
                byte[] pdfHash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(machineId + "\\allmightyADS.pdf"));
                string defg = abc + pdfHash[6].ToString("X") + pdfHash[8].ToString("X") + "-";
                byte[] jpgHash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(machineId + "\\detectBasic.JPG"));
                string defgh = defg + jpgHash[6].ToString("X") + jpgHash[8].ToString("X") + "-";
                byte[] lHash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(machineId + "\\l"));
                string defgho = defgh + lHash[6].ToString("X") + lHash[8].ToString("X") + "-";
                byte[] rHash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(machineId + "\\r"));
                string defghos = defgho + rHash[6].ToString("X") + rHash[8].ToString("X") + "-";
                byte[] aiHash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(machineId + "\\ai"));
                jBN.lwM = defghos + aiHash[6].ToString("X") + aiHash[8].ToString("X");
                // The fields below record the suffixed inputs and set their flags next to the id;
                // Qw4 is set last, after lwM already holds its value.
                EwT = true;
                Pwy = machineId + "\\allmightyADS.pdf";
                Iwd = true;
                DwY = machineId + "\\ai";
                Rwl = true;
                Swc = machineId + "\\detectBasic.JPG";
                swP = true;
                PwW = Swc;
                lw3 = true;
                Bwb = Swc;
                Ewo = true;
                yww = Swc;
                rwt = true;
                AwC = machineId + "\\l";
                wwF = true;
                MwG = AwC;
                mw6 = true;
                lwr = machineId + "\\r";
                Qw4 = true;
                return jBN.lwM;
            }
            // The lock on dx6 is shared with S3N and G3a, so only one of these Windows builders at
            // a time reads a cache or builds an id.
            lock (jBN.dx6)
            {
                // 0x1D is 29, the length of six four-character groups joined by five dashes, which
                // is the layout a3A slices. A null or shorter TxK is ignored and the id is
                // rebuilt.
                if (useCached && jBN.TxK != null && jBN.TxK.Length >= 0x1D)
                {
                    return a3A(jBN.TxK, includeA, includeB, includeC, includeD, includePath, includeE);
                }
                // Groups are appended in a fixed order. A disabled group hashes the whole prefix
                // so far, so its value depends on which earlier groups were enabled.
                string nonce = "";
                if (includePath)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(Sx0()));
                    nonce = hash[3].ToString("X");
                    nonce += hash[11].ToString("X") + "-";
                }
                else
                {
                    // With the path group off, the first group is the literal 0000, and the next
                    // disabled group is hashed from "0000-".
                    nonce = "0000-";
                }
                // An enabled group always uses bytes 3 and 11 of Mbh over one machine value.
                if (includeA)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(yxM()));
                    nonce += hash[3].ToString("X");
                    nonce += hash[11].ToString("X") + "-";
                }
                else
                {
                    // A disabled group hashes the id so far. Each position uses its own byte pair:
                    // 6 and 7 here, then 15 and 7, 2 and 14, 1 and 9, and 6 and 8 for the last.
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(nonce));
                    nonce += hash[6].ToString("X");
                    nonce += hash[7].ToString("X") + "-";
                }
                if (includeB)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(tx1()));
                    nonce += hash[3].ToString("X");
                    nonce += hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(nonce));
                    nonce += hash[15].ToString("X");
                    nonce += hash[7].ToString("X") + "-";
                }
                if (includeC)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(gx2()));
                    nonce += hash[3].ToString("X");
                    nonce += hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(nonce));
                    nonce += hash[2].ToString("X");
                    nonce += hash[14].ToString("X") + "-";
                }
                if (includeD)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(xxy()));
                    nonce += hash[3].ToString("X");
                    nonce += hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(nonce));
                    nonce += hash[1].ToString("X");
                    nonce += hash[9].ToString("X") + "-";
                }
                // The last group gets no trailing dash.
                if (includeE)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(dxI()));
                    nonce += hash[3].ToString("X");
                    nonce += hash[11].ToString("X");
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(nonce));
                    nonce += hash[6].ToString("X");
                    nonce += hash[8].ToString("X");
                }
                // The Windows result is not stored in lwM or TxK here, so each call without a
                // usable cache recomputes it.
                return nonce;
            }
        }
        /// <summary>
        /// Always returns the fixed string "5"; it takes no input and reads no state.
        /// </summary>
        internal static string L3q()
        {
            return "5";
        }
        /// <summary>
        /// Returns PlatformId unchanged; Y3X branches on this value.
        /// </summary>
        internal static string A38()
        {
            return PlatformId;
        }
        /// <summary>
        /// "0206" selects S3N and any other platform id selects G3a, both with their cache allowed.
        /// Off Windows both end in M3p, so the choice then has no effect.
        /// </summary>
        internal static string Y3X(bool includeA, bool includeB, bool includeC, bool includeD, bool includePath, bool includeE)
        {
            if (A38() == "0206")
            {
                return S3N(includeA, includeB, includeC, includeD, includePath, includeE, true);
            }
            return G3a(includeA, includeB, includeC, includeD, includePath, includeE, true);
        }
        /// <summary>
        /// Same layout as the Windows part of M3p, but D comes from Rxh and the cache is LxB. Off
        /// Windows it defers to M3p.
        /// </summary>
        internal static string S3N(bool includeA, bool includeB, bool includeC, bool includeD, bool includePath, bool includeE, bool useCached)
        {
            // Off Windows the call goes to M3p with useCached forced true, whatever was passed.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return M3p(includeA, includeB, includeC, includeD, includePath, includeE, true);
            }

            lock (jBN.dx6)
            {
                // Uses LxB as its cache, under the same 29-character rule as M3p.
                if (useCached && jBN.LxB != null && jBN.LxB.Length >= 0x1D)
                {
                    return jBN.a3A(jBN.LxB, includeA, includeB, includeC, includeD, includePath, includeE);
                }
                string id = "";
                if (includePath)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(Sx0()));
                    id = hash[3].ToString("X");
                    id = id + hash[11].ToString("X") + "-";
                }
                else
                {
                    id = "0000-";
                }
                if (includeA)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(yxM()));
                    id += hash[3].ToString("X");
                    id = id + hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                    id += hash[6].ToString("X");
                    id = id + hash[7].ToString("X") + "-";
                }
                if (includeB)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(tx1()));
                    id += hash[3].ToString("X");
                    id = id + hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                    id += hash[15].ToString("X");
                    id = id + hash[7].ToString("X") + "-";
                }
                if (includeC)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(gx2()));
                    id += hash[3].ToString("X");
                    id = id + hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                    id += hash[2].ToString("X");
                    id = id + hash[14].ToString("X") + "-";
                }
                if (includeD)
                {
                    // D is taken from Rxh, where M3p uses xxy and G3a uses Dxl.
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(Rxh()));
                    id += hash[3].ToString("X");
                    id = id + hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                    id += hash[1].ToString("X");
                    id = id + hash[9].ToString("X") + "-";
                }
                if (includeE)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(dxI()));
                    id += hash[3].ToString("X");
                    id += hash[11].ToString("X");
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                    id += hash[6].ToString("X");
                    id += hash[8].ToString("X");
                }
                return id;
            }
        }
        /// <summary>
        /// Reshapes a cached full id to the given flags. An enabled group copies four characters
        /// from its position in cachedId; a disabled group is rehashed from the text built so far,
        /// with the same byte pairs the builders use.
        /// </summary>
        internal static string a3A(string cachedId, bool includeA, bool includeB, bool includeC, bool includeD, bool includePath, bool includeE)
        {
            // Off Windows cachedId is not read at all, and M3p's id is returned.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return M3p(includeA, includeB, includeC, includeD, includePath, includeE, true);
            }
            string id = "";
            if (includePath)
            {
                // Offsets 0, 5, 10, 15, 20 and 25 (0x0, 0x05, 0x0A, 0x0F, 0x14, 0x19) are where
                // the groups start when each is four characters plus a dash. The callers'
                // 29-character check makes the last slice, characters 25 to 28, fit.
                id = cachedId.Substring(0x0, 0x04) + "-";
            }
            else
            {
                id = "0000-";
            }
            if (includeA)
            {
                id += cachedId.Substring(0x05, 0x04) + "-";
            }
            else
            {
                byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                id += hash[6].ToString("X");
                id = id + hash[7].ToString("X") + "-";
            }
            if (includeB)
            {
                id += cachedId.Substring(0x0A, 0x04) + "-";
            }
            else
            {
                byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                id += hash[15].ToString("X");
                id = id + hash[7].ToString("X") + "-";
            }
            if (includeC)
            {
                id += cachedId.Substring(0x0F, 0x04) + "-";
            }
            else
            {
                byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                id += hash[2].ToString("X");
                id = id + hash[14].ToString("X") + "-";
            }
            if (includeD)
            {
                id += cachedId.Substring(0x14, 0x04) + "-";
            }
            else
            {
                byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                id += hash[1].ToString("X");
                id = id + hash[9].ToString("X") + "-";
            }
            // The final group is copied without a trailing dash, so a copied id keeps the
            // 29-character layout.
            if (includeE)
                id += cachedId.Substring(0x19, 0x04);
            else
            {
                byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                id += hash[6].ToString("X");
                id += hash[8].ToString("X");
            }
            return id;
        }
        /// <summary>
        /// Windows builder with the same layout as M3p, but B comes from Uxj, D from Dxl, and cxv
        /// serves as the cache. Y3X uses it for any platform id other than "0206".
        /// </summary>
        internal static string G3a(bool includeA, bool includeB, bool includeC, bool includeD, bool includePath, bool includeE, bool useCached)
        {
            // As in S3N, off Windows the call goes to M3p with useCached forced true.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return M3p(includeA, includeB, includeC, includeD, includePath, includeE, true);
            }
            lock (jBN.dx6)
            {
                // cxv must be non-null and at least 29 characters before a3A reshapes it.
                if (useCached && jBN.cxv != null && jBN.cxv.Length >= 0x1D)
                {
                    return a3A(jBN.cxv, includeA, includeB, includeC, includeD, includePath, includeE);
                }
                string id = "";
                if (includePath)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(Sx0()));
                    id = hash[3].ToString("X");
                    id = id + hash[11].ToString("X") + "-";
                }
                else
                {
                    id = "0000-";
                }
                if (includeA)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(yxM()));
                    id += hash[3].ToString("X");
                    id = id + hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                    id += hash[6].ToString("X");
                    id = id + hash[7].ToString("X") + "-";
                }
                if (includeB)
                {
                    // B is taken from Uxj, where M3p and S3N use tx1.
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(Uxj()));
                    id += hash[3].ToString("X");
                    id = id + hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                    id += hash[15].ToString("X");
                    id = id + hash[7].ToString("X") + "-";
                }
                if (includeC)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(gx2()));
                    id += hash[3].ToString("X");
                    id = id + hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                    id += hash[2].ToString("X");
                    id = id + hash[14].ToString("X") + "-";
                }
                if (includeD)
                {
                    // D is taken from Dxl.
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(Dxl()));
                    id += hash[3].ToString("X");
                    id = id + hash[11].ToString("X") + "-";
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                    id += hash[1].ToString("X");
                    id = id + hash[9].ToString("X") + "-";
                }
                if (includeE)
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(dxI()));
                    id += hash[3].ToString("X");
                    id += hash[11].ToString("X");
                }
                else
                {
                    byte[] hash = oBd.YBA.Mbh(System.Text.Encoding.Unicode.GetBytes(id));
                    id += hash[6].ToString("X");
                    id += hash[8].ToString("X");
                }
                // As in the other builders, the id is returned without being stored in cxv.
                return id;
            }
        }
    }
}
