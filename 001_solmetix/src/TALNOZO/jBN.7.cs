/*
 * Parses a license payload into the fields of CBc and reads machine data through WMI, either over
 * a COM connection or by running the wmic tool. EP8 takes a length-prefixed byte block and decodes
 * UTF-16 "name|value" pairs. It then assigns each known name through one of four converters: jPX,
 * fPN, gPA or kPa. kB7 picks its path once, in its static constructor, and rSM then returns either
 * a kBC filled from parsed wmic text or a TBn around a live COM result set. Both kinds of result
 * yield KBK rows: CBu when built from text, bB5 when read from a COM row.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Resources;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace TALNOZO
{
    internal partial class jBN : LicenseProvider
    {
        internal partial class CBc
        {
            /// <summary>
            /// Returns false if any step throws and true otherwise. A failure part-way leaves gPV
            /// and USJ cleared and keeps every field assigned before the failing pair, because
            /// nothing is rolled back.
            /// </summary>
            internal bool EP8(byte[] data)
            {
                try
                {
                    // Layout: a 4-byte Int32 length, then that many header bytes, then the payload
                    // up to the end of the data.
                    MemoryStream stream = new MemoryStream(data);
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Position = 0;
                    // A negative length prefix makes ReadBytes throw, which ends parsing with
                    // false.
                    byte[] header = reader.ReadBytes(reader.ReadInt32());
                    // The payload is everything after the prefix and header, for example 100 bytes
                    // of data with a 20-byte header leaves 100 - 4 - 20 = 76 bytes, which is 38
                    // UTF-16 characters.
                    byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - header.Length));
                    reader.Close();
                    // Encoding.Unicode is UTF-16 little-endian, so the payload must be written in
                    // that encoding.
                    string text = System.Text.Encoding.Unicode.GetString(payload, 0, payload.Length);
                    // Both collections are emptied before parsing, so entries never carry over
                    // between calls.
                    gPV.Clear();
                    USJ.Clear();
                    // Fields alternate name, value. With an odd count the trailing name has no
                    // value and is skipped, because the loop runs fields.Length / 2 times.
                    string[] fields = text.Split(new Char[] { '|' });
                    for (int i = 0; i < fields.Length / 2; i++)
                    {
                        // Names are matched against the member identifiers through nameof, so a
                        // stored name must match exactly and is case sensitive. Unknown names are
                        // skipped, and a name that repeats overwrites the earlier value.
                        switch (fields[i * 2])
                        {
                            case nameof(HPB):
                                // jPX gives true only for the exact text "0"; "1", "" or anything
                                // else gives false.
                                HPB = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(cm7):
                                cm7 = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(tmJ):
                                tmJ = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(TmZ):
                                TmZ = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(pm4):
                                pm4 = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(bm2):
                                bm2 = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(tm1):
                                tm1 = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(Mm5):
                                Mm5 = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(dPz):
                                dPz = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(kmQ):
                                kmQ = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(KPv):
                                KPv = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(Ums):
                                Ums = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(dm9):
                                // gPA values are Base64 text; malformed Base64 throws and makes
                                // EP8 return false.
                                dm9 = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(imk):
                                imk = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(fmg):
                                fmg = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(YmD):
                                YmD = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(mmI):
                                // fPN values must be plain integers; non-numeric text throws
                                // FormatException and ends parsing with false.
                                mmI = fPN(fields[i * 2 + 1]);
                                break;

                            case nameof(dmc):
                                dmc = fPN(fields[i * 2 + 1]);
                                break;

                            case nameof(Fml):
                                Fml = fPN(fields[i * 2 + 1]);
                                break;

                            case nameof(USJ):
                                {
                                    // The USJ value is itself a Base64 UTF-16 block of "key|value"
                                    // pairs. Inside it, "^^^" stands for a literal '|' and is
                                    // restored after the split.
                                    string[] entries = gPA(fields[i * 2 + 1]).Split(new Char[] { '|' });
                                    for (int j = 0; j < entries.Length / 2; j++)
                                        USJ.Add(entries[j * 2].Replace("^^^", "|"), entries[j * 2 + 1].Replace("^^^", "|"));

                                    break;
                                }

                            case nameof(tS7):
                                tS7 = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(TS9):
                                TS9 = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(xSk):
                                xSk = fPN(fields[i * 2 + 1]);
                                break;

                            case nameof(sSQ):
                                sSQ = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(smy):
                                smy = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(KmU):
                                KmU = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(Tm0):
                                Tm0 = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(gmh):
                                gmh = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(LmT):
                                LmT = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(Lmt):
                                Lmt = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(imF):
                                imF = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(amq):
                                amq = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(amS):
                                amS = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(fmm):
                                fmm = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(JmH):
                                JmH = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(kmN):
                                kmN = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(Jmw):
                                Jmw = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(fmL):
                                fmL = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(EmY):
                                EmY = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(kmG):
                                // kmG is the only field read as a date, through kPa.
                                kmG = kPa(fields[i * 2 + 1]);
                                break;

                            case nameof(WmO):
                                WmO = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(LmE):
                                LmE = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(XmA):
                                XmA = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(zmP):
                                zmP = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(dmV):
                                dmV = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(Amx):
                                Amx = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(Kmi):
                                Kmi = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(rme):
                                rme = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(Vmf):
                                Vmf = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(smB):
                                smB = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(Xmb):
                                Xmb = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(Bmz):
                                Bmz = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(Vmv):
                                Vmv = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(fmr):
                                fmr = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(kPK):
                                kPK = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(XmM):
                                XmM = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(Wmj):
                                Wmj = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(JmR):
                                JmR = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(tmC):
                                tmC = fPN(fields[i * 2 + 1]);
                                break;

                            case nameof(Pmn):
                                Pmn = fPN(fields[i * 2 + 1]);
                                break;

                            case nameof(tmd):
                                tmd = fPN(fields[i * 2 + 1]);
                                break;

                            case nameof(Om6):
                                Om6 = fPN(fields[i * 2 + 1]);
                                break;

                            case nameof(Um3):
                                Um3 = fPN(fields[i * 2 + 1]);
                                break;

                            case nameof(Rmo):
                                Rmo = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(QmW):
                                QmW = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(tmp):
                                tmp = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(am8):
                                am8 = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(jmX):
                                jmX = jPX(fields[i * 2 + 1]);
                                break;

                            case nameof(bma):
                                bma = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(cmu):
                                cmu = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(WmK):
                                WmK = gPA(fields[i * 2 + 1]);
                                break;

                            case nameof(aSs):
                                aSs = gPA(fields[i * 2 + 1]);
                                break;
                        }
                    }

                    // Runs after the loop, so if any of these six flags is true Amx ends false,
                    // whatever the order of the pairs and whatever value Amx was given.
                    if (LmT || Lmt || imF || EmY || fmr || Xmb)
                        Amx = false;
                }
                catch
                {
                    return false;
                }

                return true;
            }

            internal bool jPX(string value)
            {
                // Exact, case-sensitive comparison with "0"; surrounding spaces make the result
                // false.
                return value == "0";
            }

            internal int fPN(string value)
            {
                // Convert.ToInt32 accepts an optional sign and digits; text outside the Int32
                // range throws OverflowException.
                return Convert.ToInt32(value);
            }

            internal string gPA(string value)
            {
                // Empty text skips Base64 decoding and yields an empty string.
                if (value.Length == 0)
                    return "";

                byte[] bytes = Convert.FromBase64String(value);
                // The decoded text is trimmed, so leading and trailing whitespace stored in the
                // value is lost.
                return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
            }

            /// <summary>
            /// Reads a fixed eight-character form: characters 0-3 are the year, 4-5 the month and
            /// 6-7 the day. Input shorter than eight characters throws from Substring, and an
            /// impossible date throws from the DateTime constructor. Both exceptions propagate to
            /// EP8's catch.
            /// </summary>
            internal DateTime kPa(string value)
            {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
            }

            /// <summary>
            /// Takes no input and has no branches: it returns true on every call.
            /// </summary>
            internal static bool DPE()
            {
                {
                    return true;
                }
            }

            /// <summary>
            /// Takes no input and has no branches: it returns false on every call.
            /// </summary>
            internal static bool nPu()
            {
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Wraps a property value so that callers never see null: a null value reads as an empty
        /// string.
        /// </summary>
        internal class MBw
        {
            private object innerValue;

            public MBw(object value)
            {
                innerValue = value;
            }

            public override string ToString()
            {
                // A null value gives string.Empty rather than throwing, so callers can format a
                // value without checking it first.
                if (innerValue == null)
                    return string.Empty;
                else
                    return innerValue.ToString();
            }

            public object Value
            {
                get
                {
                    // Value returns string.Empty in place of null, so it agrees with ToString.
                    if (innerValue == null)
                        return string.Empty;
                    else
                        return innerValue;
                }
            }
        }

        /// <summary>
        /// Runs WMI queries for the constructor's class name or query text. The static fields
        /// select the path for every instance: the COM connection when it succeeded, otherwise the
        /// wmic command line.
        /// </summary>
        private class kB7
        {
            [DllImport("ole32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Winapi)]
            private static extern int CoInitializeSecurity(
                            IntPtr pSecDesc,
                            int cAuthSvc,
                            IntPtr asAuthSvc,
                            IntPtr pReserved1,
                            int  dwAuthnLevel,
                            int  dwImpLevel,
                            IntPtr pAuthList,
                            int  dwCapabilities,
                            IntPtr pReserved3);
            /// <summary>
            /// Set once by the static constructor and only true after a test query has succeeded;
            /// rSM branches on it.
            /// </summary>
            private static bool wmiConnected;
            /// <summary>
            /// Held for the life of the process and shared by every query on the COM path.
            /// </summary>
            private static jBN.LBl wmiServices;

            private string query;

            private string propertyList;

            private string whereClause;

            /// <summary>
            /// The static constructor runs once per process, before the first kB7 is used. Every
            /// exception is swallowed, so any failure leaves the wmic path in use.
            /// </summary>
            static kB7()
            {
                wmiConnected = false;
                wmiServices = null;
                try
                {
                    // Any nonzero HRESULT returns early with wmiConnected still false. That
                    // includes the error COM returns when security has already been initialized in
                    // the process.
                    if (CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero) != 0)
                        return;

                    kBs locator = new kBs();
                    LBl services = null;
                    if (((eBg)locator).ConnectServer("ROOT\\CIMV2", null, null, null, 0, null, null, out services) != 0)
                        return;

                    RBh results;
                    // The test query must succeed before the connection is kept; a server that
                    // connects but fails to query leaves the wmic path in use.
                    if (services.EiC("WQL", "select * from Win32_BaseBoard", 0, null, out results) == 0)
                    {
                        wmiConnected = true;
                        wmiServices = services;
                    }

                    // Runs after the flags are set, so an exception here cannot undo a successful
                    // connection.
                    Marshal.ReleaseComObject(results);
                }
                catch
                {
                }
            }

            /// <summary>
            /// A name without a space is taken as a WMI class suffix: "Processor" becomes "select *
            /// from Win32_Processor". Text containing a space is kept as a full query.
            /// </summary>
            public kB7(string wmiClass)
            {
                query = "";
                propertyList = "";
                whereClause = "";
                query = wmiClass;
                if (!query.Contains(" "))
                    query = "select * from Win32_" + query;
            }

            /// <summary>
            /// properties is kept as given; rSM and wmicArgument use it to narrow the selected
            /// columns.
            /// </summary>
            public kB7(string wmiClass, string properties) : this(wmiClass)
            {
                propertyList = properties;
            }

            /// <summary>
            /// The where clause is only appended on the COM path; the wmic path ignores it.
            /// </summary>
            public kB7(string wmiClass, string properties, string where) : this(wmiClass, properties)
            {
                whereClause = where;
            }

            /// <summary>
            /// Returns a kBC holding every record when WMI is not connected, or a TBn that wraps
            /// the live COM result otherwise.
            /// </summary>
            public iBf rSM()
            {
                if (wmiConnected == false)
                {
                    {
                        var withBlock = new kBC();
                        // Output is split on Environment.NewLine. Each line is trimmed again
                        // below, because stray carriage returns can remain at line ends.
                        string[] lines = wmic(query, propertyList).Trim().Trim(new[] { '\r', '\n' }).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                        CBu configRecord = new CBu();
                        for (int i = 0; i <= lines.Length - 1; i++)
                        {
                            string line = lines[i].Trim().Trim(new[] { '\r', '\n' });
                            // A blank line ends the current record. The record is kept only if it
                            // has at least one pair, so runs of blank lines add no empty records.
                            if (line.Length == 0)
                            {
                                if (configRecord.jS0.Count > 0)
                                {
                                    withBlock.bST.Add(configRecord);
                                    configRecord = new CBu();
                                }

                                continue;
                            }

                            // Only the first '=' splits the line, so a value may contain further
                            // '=' characters.
                            int separator = line.IndexOf('=');
                            // "Name=" stores an empty value. A line starting with '=' or holding
                            // no '=' is ignored. A key that repeats within one record makes
                            // Dictionary.Add throw, and the exception leaves rSM.
                            if (separator > 0 && (separator + 1) < line.Length)
                                configRecord.jS0.Add(line.Substring(0, separator), line.Substring(separator + 1));
                            else if (separator > 0)
                                configRecord.jS0.Add(line.Substring(0, separator), "");
                        }

                        // Adds the last record, since the output may end without a blank line.
                        if (configRecord.jS0.Count > 0)
                            withBlock.bST.Add(configRecord);
                        return withBlock;
                    }
                }
                else
                {
                    {
                        var withBlock1 = new TBn();
                        RBh results;
                        string wmiQuery = query;
                        if (propertyList != null && propertyList.Length > 0)
                            wmiQuery = wmiQuery.Replace(" * ", propertyList);
                        if (whereClause != null && whereClause.Length > 0)
                            wmiQuery += " " + whereClause;
                        // The return code is not checked; whatever EiC places in results is handed
                        // to TBn, which takes over releasing it.
                        wmiServices.EiC("WQL", wmiQuery, 0, null, out results);
                        withBlock1.FSC = results;
                        return withBlock1;
                    }
                }
            }

            /// <summary>
            /// Builds the wmic argument string. With no properties, "select * from Win32_BIOS"
            /// becomes "select * from Win32_BIOS /value /translate:table". Each '%' in the query is
            /// doubled first.
            /// </summary>
            private static string wmicArgument(string queryText, string properties)
            {
                queryText = queryText.Replace("%", "%%");
                queryText = queryText + @" /value";
                // properties is appended directly after " /value" with no space before it,
                // followed by one trailing space.
                if (properties.Length > 0)
                    queryText = queryText + properties.Trim() + " ";
                queryText = queryText + @" /translate:table";
                return queryText.Trim();
            }

            private static string wmic(string queryText, string properties)
            {
                // Output is redirected and no window is created; UseShellExecute must be false for
                // redirection to work.
                ProcessStartInfo psi = new ProcessStartInfo("wmic") { Arguments = wmicArgument(queryText, properties), CreateNoWindow = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
                // ReadToEnd blocks until the process closes standard output. Standard error is
                // redirected but not read here.
                string output = Process.Start(psi).StandardOutput.ReadToEnd();
                return output;
            }
        }
        /// <summary>
        /// A record parsed from wmic text; the indexer looks values up by the exact key text
        /// printed before '='.
        /// </summary>
        private class CBu : KBK
        {
            internal Dictionary<string, string> jS0;
            /// <summary>
            /// A missing key gives null; a key with an empty value gives an MBw wrapping "".
            /// </summary>
            public MBw this[string key]
            {
                get
                {
                    string s = "";
                    if (jS0.TryGetValue(key, out s))
                        return new MBw(s);
                    else
                        return null;
                }
            }

            /// <summary>
            /// Returns the record itself, so record.Properties[key] and record[key] read the same
            /// data.
            /// </summary>
            public KBK Properties
            {
                get
                {
                    return this;
                }
            }

            public CBu()
            {
                jS0 = new Dictionary<string, string>();
            }
        }
        /// <summary>
        /// A record backed by a COM row. Values are fetched on first use and cached per property
        /// name.
        /// </summary>
        private class bB5 : KBK, IDisposable
        {
            /// <summary>
            /// The cache is keyed by property name exactly as callers pass it.
            /// </summary>
            internal Dictionary<string, MBw> iSc;
            private readonly QBG row;
            private bool disposed;

            public bB5(QBG row)
            {
                iSc = new Dictionary<string, MBw>();
                this.row = row;
            }

            /// <summary>
            /// W5H is called with flags 0. A nonzero result gives null, and a null or DBNull value
            /// gives string.Empty. This lets callers tell a failed read (null) from an empty value
            /// ("").
            /// </summary>
            internal static object NSh(QBG p, string propertyName)
            {
                {
                    var withBlock = p;
                    if (withBlock == null)
                        return null;
                    object value;
                    int type;
                    int flavor;

                    if (withBlock.W5H(propertyName, 0, out value, out type, out flavor) != 0)
                        return null;
                    if (value == Convert.DBNull || value == null)
                        return string.Empty;

                    return value;
                }
            }

            public MBw this[string propertyName]
            {
                get
                {
                    MBw cached = null;
                    // A cached entry is returned even after Dispose, since it no longer needs the
                    // row.
                    if (iSc.TryGetValue(propertyName, out cached))
                        return cached;

                    object rawValue = GetPropertyValue(propertyName);
                    // Null results are not cached, so a failed read is tried again on the next
                    // access.
                    if (rawValue == null)
                        return null;
                    cached = new MBw(rawValue);
                    iSc.Add(propertyName, cached);
                    return cached;
                }
            }

            /// <summary>
            /// Guarded by the disposed flag, so the row is released at most once even though the
            /// finalizer also calls Dispose. Exceptions from the release are swallowed.
            /// </summary>
            public void Dispose()
            {
                if (disposed == false)
                {
                    disposed = true;
                    try
                    {
                        if (row != null)
                            Marshal.ReleaseComObject(row);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Releases the row when Dispose was never called; the disposed flag stops a second
            /// release.
            /// </summary>
            ~bB5()
            {
                Dispose();
            }

            /// <summary>
            /// Reads nothing once disposed, so values not yet cached read as null after Dispose.
            /// </summary>
            private object GetPropertyValue(string propertyName)
            {
                if (disposed == true || row == null)
                    return null;
                return NSh(row, propertyName);
            }


            /// <summary>
            /// Returns the record itself, as CBu does, so both record types can be read the same
            /// way.
            /// </summary>
            public KBK Properties
            {
                get
                {
                    return this;
                }
            }
        }
        /// <summary>
        /// A result set built in memory from wmic text; enumeration goes over bST in the order the
        /// records were added.
        /// </summary>
        private class kBC : iBf, IEnumerable<KBK>
        {
            internal List<KBK> bST;
            public IEnumerator<KBK> GetEnumerator()
            {
                return bST.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return bST.GetEnumerator();
            }

            /// <summary>
            /// Starts with an empty list, so a query whose output holds no pairs still yields an
            /// enumerable, empty result.
            /// </summary>
            public kBC()
            {
                bST = new List<KBK>();
            }
        }
        /// <summary>
        /// A result set backed by the COM object in FSC, which rSM assigns after creating it.
        /// </summary>
        private class TBn : iBf, IEnumerable<KBK>, IDisposable
        {
            internal RBh FSC;
            private bool disposed;

            /// <summary>
            /// Each call creates a new LicenseEnumerator over the same FSC object.
            /// </summary>
            public IEnumerator<KBK> GetEnumerator()
            {
                return new LicenseEnumerator(FSC);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new LicenseEnumerator(FSC);
            }

            /// <summary>
            /// Releases FSC at most once and swallows release errors. Enumerators made earlier
            /// still refer to the released object.
            /// </summary>
            public void Dispose()
            {
                if (disposed == false)
                {
                    disposed = true;
                    if (FSC != null)
                    {
                        try
                        {
                            Marshal.ReleaseComObject(FSC);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            /// <summary>
            /// Releases the result set when Dispose was never called; the disposed flag stops a
            /// second release.
            /// </summary>
            ~TBn()
            {
                Dispose();
            }
        }
    }
}
