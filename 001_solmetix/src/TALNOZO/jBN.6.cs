/*
 * Builds license strings and checks signed license data. iBq.yP6 appends one dash-separated field
 * to the string QPf, formatting each supported type in a fixed way. CBc holds default option
 * values, and it has two checks that share one blob layout: a 4-byte length, that many bytes of
 * keyEx, then the remaining bytes as keyIn. yPO passes that blob to jBN.C3v with a key built from
 * jBN.A3B on every call. jPq instead uses a key kept in the static QSZ, which it builds once from
 * an encrypted embedded resource.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using oBd;
using TalnoZo = oBd.YBA;

namespace TALNOZO
{
	/// <summary>
	/// LicenseProvider for License.
	/// </summary>
	partial class jBN:LicenseProvider
	{
        internal partial class iBq
        {
            /// <summary>
            /// Each call adds "-" and then the value's text, so fields build up in call order. An
            /// int 42 adds "-42", true adds "-1" and false adds "-0". A DateTime adds eight digits:
            /// the year padded to four, then the month and day padded to two.
            /// </summary>
            internal void yP6(object value)
            {
                QPf += "-";
                if (value is int)
                {
                    QPf += ((int)value).ToString();
                }
                else if (value is DateTime)
                {
                    // Only the date part is used, so two DateTimes on the same day give the same
                    // text whatever their time of day.
                    QPf += ((DateTime)value).Year.ToString("0000") + ((DateTime)value).Month.ToString("00") + ((DateTime)value).Day.ToString("00");
                }
                else if (value is ulong)
                {
                    QPf += ((ulong)value).ToString();
                }
                else if (value is string)
                {
                    QPf += value.ToString();
                }
                else if (value is bool)
                {
                    if ((bool)value == true)
                    {
                        QPf += "1";
                    }
                    else
                    {
                        QPf += "0";
                    }
                }
                else
                {
                    // Any type not handled above, including null, throws, so no field is silently
                    // skipped.
                    throw new Exception(TalnoZo.lby(50600));
                }
            }
        }

        internal partial class CBc
        {
            /// <summary>
            /// Option defaults for CBc; other code may overwrite them.
            /// </summary>
            internal String mPi = "";
            internal ArrayList gPV = new ArrayList();
            internal bool kPK = true;
            internal bool HPB = true;
            internal bool KPv = false;
            internal bool dPz = false;
            internal bool cm7 = false;
            internal string dm9 = "";
            internal string imk = "";
            internal bool kmQ = false;
            internal bool Ums = false;
            internal bool tmJ = true;
            internal bool TmZ = false;
            internal bool Mm5 = false;
            internal bool pm4 = true;
            internal bool XmM = false;
            internal bool bm2 = false;
            internal bool tm1 = false;
            internal string YmD = "";
            internal bool Wmj = true;
            internal bool JmR = false;
            internal bool KmU = false;
            internal string fmg = TalnoZo.lby(50636);
            internal bool Tm0 = false;
            internal int mmI = 28;
            internal string gmh = jBN.EBv.bWv;
            internal int dmc = 5;
            internal int Fml = 0;
            internal bool smy = false;
            internal bool LmT = false;
            internal int tmC = 31;
            internal bool Lmt = false;
            /// <summary>
            /// This default is one day after the moment the object is built, in local time, so it
            /// differs between instances.
            /// </summary>
            internal DateTime kmG = DateTime.Now.AddDays(1d);
            internal bool imF = false;
            internal int Pmn = 20;
            internal bool EmY = false;
            internal int tmd = 10;
            internal bool fmr = false;
            internal int Om6 = 60;
            internal bool Xmb = false;
            internal int Um3 = 1;
            internal bool Amx = false;
            internal bool Jmw = true;
            internal bool Rmo = true;
            internal bool QmW = true;
            internal bool zmP = true;
            internal bool fmm = true;
            internal bool amS = true;
            internal bool fmL = true;
            internal bool JmH = true;
            internal bool rme = true;
            internal bool Vmf = true;
            internal bool WmO = true;
            internal bool tmp = true;
            internal bool amq = false;
            internal bool am8 = true;
            internal bool jmX = true;
            internal bool kmN = true;
            internal string XmA = TalnoZo.lby(50654);
            internal string bma = TalnoZo.lby(50966);
            internal string LmE = TalnoZo.lby(51188);
            internal string cmu = TalnoZo.lby(51616);
            internal string Kmi = TalnoZo.lby(51886);
            internal string dmV = TalnoZo.lby(52060);
            internal string WmK = TalnoZo.lby(52394);
            internal string smB = TalnoZo.lby(52448);
            internal string Vmv = TalnoZo.lby(52610);
            internal string Bmz = TalnoZo.lby(52802);
            internal string tS7 = TalnoZo.lby(52988);
            internal bool TS9 = true;
            internal int xSk = 90;
            internal string sSQ = "";
            internal string aSs = TalnoZo.lby(53098);
            internal Hashtable USJ = new Hashtable();
            /// <summary>
            /// Static, so every CBc instance and every call to jPq share the key once it is built.
            /// </summary>
            internal static jBN.teT QSZ;

            /// <summary>
            /// Any exception while parsing or verifying, such as a negative length or data shorter
            /// than 4 bytes, is caught and returns false.
            /// </summary>
            internal bool yPO(byte[] data)
            {
                try
                {
                    MemoryStream mem = new MemoryStream(data);
                    BinaryReader binaryReader = new BinaryReader(mem);
                    mem.Position = 0;
                    int lenS = binaryReader.ReadInt32();
                    byte[] keyEx = binaryReader.ReadBytes(lenS);
                    // The count is the total length minus the 4-byte prefix and keyEx. If lenS is
                    // larger than the bytes left, ReadBytes returns fewer bytes and keyIn comes
                    // out empty.
                    byte[] keyIn = binaryReader.ReadBytes((int)(mem.Length - 4 - keyEx.Length));
                    binaryReader.Close();

                    // Unlike jPq, this builds its key anew on every call instead of using the
                    // cached QSZ.
                    if (jBN.C3v(jBN.A3B(TalnoZo.lby(46846), 2048), keyIn, keyEx))
                    {
                        //success
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// The field's length is held in a single byte, so a field is at most 255 bytes long.
            /// For example, with the buffer [3,a,b,c,2,d,e] and offset 0, it returns [a,b,c] and
            /// moves offset to 4, so the next call reads [d,e].
            /// </summary>
            private static byte[] ReadLengthPrefixed(ref int offset, byte[] buffer)
            {
                // If the length byte points past the end of the buffer, Array.Copy throws, and the
                // caller's catch handles it.
                byte[] r = new byte[(int)buffer[offset]];
                Array.Copy(buffer, offset + 1, r, 0, r.Length);
                offset += 1 + r.Length;
                return r;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool jPq(byte[] data)
            {
                try
                {
                    // Builds the key only while QSZ is null, so later calls skip reading and
                    // decrypting the resource.
                    if (QSZ == null)
                    {
                        BinaryReader keystream = new BinaryReader(typeof(TalnoZo).Assembly.GetManifestResourceStream(TalnoZo.lby(53120)));
                        keystream.BaseStream.Position = 0;
                        byte[] streamb = keystream.ReadBytes((int)keystream.BaseStream.Length);
                        var ksbkeyO = new byte[32]; // placeholder: 256-bit resource key
                        var ksbiv = new byte[16]; // placeholder: 128-bit resource IV

                        SymmetricAlgorithm sa = TalnoZo.MbI();
                        // CBC is set explicitly rather than left to whatever TalnoZo.MbI returns.
                        sa.Mode = CipherMode.CBC;

                        // Decrypts the whole resource with the key and IV arrays above.
                        ICryptoTransform ct = sa.CreateDecryptor(ksbkeyO, ksbiv);
                        MemoryStream memStream = new MemoryStream();
                        CryptoStream encStream = new CryptoStream(memStream, ct, CryptoStreamMode.Write);
                        encStream.Write(streamb, 0, streamb.Length);
                        // FlushFinalBlock sends the last padded block through the decryptor.
                        // Without it, streamOut would lack its final bytes.
                        encStream.FlushFinalBlock();
                        byte[] streamOut = memStream.ToArray();
                        memStream.Close();
                        encStream.Close();
                        keystream.Close();

                        QSZ = new teT(1024);
                        int I1 = 0;

                        // Modulus and Exponent are read first as two length-prefixed fields, and
                        // the order of these reads must match the resource layout.
                        QSZ.Modulus = new feL(ReadLengthPrefixed(ref I1, streamOut));
                        QSZ.Exponent = new feL(ReadLengthPrefixed(ref I1, streamOut));

                        // If bytes remain after the modulus and exponent, six more fields are read
                        // in this order. A resource that holds only the first two fields leaves
                        // those parts unset.
                        if (I1 < (streamOut).Length - 1)
                        {
                            QSZ.P = new feL(ReadLengthPrefixed(ref I1, streamOut));
                            QSZ.Q = new feL(ReadLengthPrefixed(ref I1, streamOut));
                            QSZ.DP = new feL(ReadLengthPrefixed(ref I1, streamOut));
                            QSZ.DQ = new feL(ReadLengthPrefixed(ref I1, streamOut));
                            QSZ.InverseQ = new feL(ReadLengthPrefixed(ref I1, streamOut));
                            QSZ.D = new feL(ReadLengthPrefixed(ref I1, streamOut));
                        }
                    }
                }
                catch
                {
                }

                // Null data is checked after the key setup, so even a null call can build the
                // cache.
                if (data == null)
                {
                    return false; //do nothing, return false
                }

                try
                {
                    MemoryStream mem = new MemoryStream(data);
                    BinaryReader binaryReader = new BinaryReader(mem);
                    mem.Position = 0;
                    int lenS = binaryReader.ReadInt32();
                    byte[] keyEx = binaryReader.ReadBytes(lenS);
                    byte[] keyIn = binaryReader.ReadBytes((int)(mem.Length - 4 - keyEx.Length));
                    binaryReader.Close();

                    // Exceptions raised here by a missing or incomplete QSZ, or by bad input, are
                    // caught below and give false.
                    if (jBN.C3v(QSZ, keyIn, keyEx))
                    {
                        //success
                        return true;
                    }
                    else
                    {
                        return false; //invalid signature
                    }
                }
                catch
                {
                    return false; //do nothing, return false
                }
            }
        }
    }
}//end of namespace
