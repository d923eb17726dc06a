/*
 * Performs raw RSA over a custom big-integer type to check PKCS#1 v1.5 signatures that carry an
 * MD5 digest, and adds license plumbing plus a timer callback that ends a trial. PaddedRsaProvider
 * loads key parts from XML or RSAParameters into BigNumber fields. Big-endian byte input is turned
 * into little-endian 32-bit word arrays by BigNumber's byte constructor, and ToBigEndianBytes
 * turns it back. VerifySignature raises the signature to the public exponent, walks the padding,
 * and then compares the DigestInfo prefix and the 16-byte digest. BigNumber operators mostly hand
 * the work to BigMath routines. ExpiryChecker.OnTimerTick runs under the SyncRoot lock, counts
 * ticks, and once a policy threshold is reached it reports a license type, disposes its timer, and
 * may show a message, disable the main window or terminate the process.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.ComponentModel;
using System.Security.Cryptography;

namespace Licensing
{
    internal partial class ProtectedLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Raw RSA with no padding added or removed on encrypt or decrypt, so every input must be
        /// exactly KeySizeBytes long; key parts are BigNumber values and stay null when they were
        /// not supplied.
        /// </summary>
        internal class PaddedRsaProvider : RSA
        {
            // RSA Parameters are Integer (Big Endian)
            //
            internal BigNumber Modulus;
            internal BigNumber Exponent;
            internal BigNumber PrimeP;
            internal BigNumber PrimeQ;
            internal BigNumber ExponentP;
            internal BigNumber ExponentQ;
            internal BigNumber CrtCoefficient;
            /// <summary>
            /// PrivateExponent stays null for a public-only key, and PrivateDecrypt then throws
            /// ArgumentException.
            /// </summary>
            internal BigNumber PrivateExponent;

            // RSA key size in bytes
            internal int KeySizeBytes;

            // PKCS#1 v 1.5 constants
            //
            private const int PrivateKeyBlockType = 1;
            private const int PublicKeyBlockType = 2;

            /// <summary>
            /// An 18-byte DER prefix filled in by the static constructor; VerifySignature compares
            /// it with the decoded block only after clearing the block's last OID byte, since the
            /// table holds 0x00 in that slot.
            /// </summary>
            internal static byte[] AlgorithmIdentifierBytes;

            // constructor
            //
            public PaddedRsaProvider() 
            {
                // the default keypair length is 256
                //
                KeySizeBytes = 256;
            }

            /// <summary>
            /// keyLen is in bits and integer division drops any remainder: 1024 gives 128 bytes,
            /// while 1020 gives 127.
            /// </summary>
            public PaddedRsaProvider(int keyLen)
            {
                // convert to bytes from bits
                //
                KeySizeBytes = keyLen / 8;
            }

            /// <summary>
            /// Every part is reset to null first, so a part missing from the XML ends up null
            /// instead of keeping an earlier value; element names are matched case-insensitively
            /// and their text is base64-decoded.
            /// </summary>
            public override void FromXmlString(string xml)
            {
                StringReader sr = new StringReader(xml);
                XmlTextReader xtr = new XmlTextReader(sr);

                Modulus = Exponent = PrimeP =
                    PrimeQ = ExponentP = ExponentQ =
                        CrtCoefficient = PrivateExponent = null;

                // MoveToContent skips whitespace and declarations, so each pass starts on an
                // element, an end element or the end of input.
                while (true)
                {
                    XmlNodeType elementType = xtr.MoveToContent();
                    // None means the reader has reached the end of the input.
                    if (elementType == XmlNodeType.None)
                        break;

                    if (elementType == XmlNodeType.Element)
                    {
                        string name = xtr.Name;

                        if (TryReadBigNumber(xtr, name, Hashing.ResourceStrings.QuITZc9km(51558), ref Modulus)) continue;
                        if (TryReadBigNumber(xtr, name, Hashing.ResourceStrings.QuITZc9km(51576), ref Exponent)) continue;
                        if (TryReadBigNumber(xtr, name, Hashing.ResourceStrings.QuITZc9km(1172), ref PrimeP)) continue;
                        if (TryReadBigNumber(xtr, name, Hashing.ResourceStrings.QuITZc9km(1184), ref PrimeQ)) continue;
                        if (TryReadBigNumber(xtr, name, Hashing.ResourceStrings.QuITZc9km(51596), ref ExponentP)) continue;
                        if (TryReadBigNumber(xtr, name, Hashing.ResourceStrings.QuITZc9km(51604), ref ExponentQ)) continue;
                        if (TryReadBigNumber(xtr, name, Hashing.ResourceStrings.QuITZc9km(51612), ref CrtCoefficient)) continue;
                        if (TryReadBigNumber(xtr, name, Hashing.ResourceStrings.QuITZc9km(1034), ref PrivateExponent)) continue;

                        // For an unrecognised element, ReadString consumes its text; for a wrapper
                        // element with child elements it stops at the first child, so the loop
                        // then reaches the children.
                        xtr.ReadString();
                    }
                    else
                    {
                        // Closing tags are consumed so that the next MoveToContent moves on; any
                        // other node kind makes the method throw ArgumentException.
                        if (elementType == XmlNodeType.EndElement)
                        {
                            xtr.ReadEndElement();
                            continue;
                        }

                        throw new System.ArgumentException();
                    }
                }
            }

            /// <summary>
            /// Modulus and Exponent are always converted; each private part is converted only when
            /// its array is non-null, so a public-only RSAParameters leaves them null.
            /// </summary>
            public override void ImportParameters(RSAParameters parameters)
            {
                Modulus = new BigNumber(parameters.Modulus);
                Exponent = new BigNumber(parameters.Exponent);

                PrimeP = !ReferenceEquals(parameters.P, null) ?
                    new BigNumber(parameters.P) : null;
                PrimeQ = !ReferenceEquals(parameters.Q, null) ?
                    new BigNumber(parameters.Q) : null;
                ExponentP = !ReferenceEquals(parameters.DP, null) ?
                    new BigNumber(parameters.DP) : null;
                ExponentQ = !ReferenceEquals(parameters.DQ, null) ?
                    new BigNumber(parameters.DQ) : null;
                CrtCoefficient = !ReferenceEquals(parameters.InverseQ, null) ?
                    new BigNumber(parameters.InverseQ) : null;
                PrivateExponent = !ReferenceEquals(parameters.D, null) ?
                    new BigNumber(parameters.D) : null;
            }

            /// <summary>
            /// Each part goes through ToByteArray, which gives minimal big-endian bytes, so a part
            /// can come out shorter than the key size and zero comes out as one byte; asking for
            /// private parts requires them to be loaded, because a null part throws
            /// NullReferenceException.
            /// </summary>
            public override RSAParameters ExportParameters(bool includePrivateParameters)
            {
                RSAParameters p = new RSAParameters();

                p.Modulus = Modulus.ToByteArray();
                p.Exponent = Exponent.ToByteArray();

                if (includePrivateParameters)
                {
                    p.P = PrimeP.ToByteArray();
                    p.Q = PrimeQ.ToByteArray();
                    p.DP = ExponentP.ToByteArray();
                    p.DQ = ExponentQ.ToByteArray();
                    p.InverseQ = CrtCoefficient.ToByteArray();
                    p.D = PrivateExponent.ToByteArray();
                }

                return p;
            }

            // Encrypt with public
            // Or verify with the signature value
            //
            //      EB = 00 || BT || PS || 00 || D
            //
            public byte[] PublicEncrypt(byte[] input)
            {
                // check input length
                // Length should be same of modulus
                //
                if (input.Length != KeySizeBytes)
                {
                    throw new System.ArgumentException(Hashing.ResourceStrings.QuITZc9km(51632));
                }

                // checked for uninitialized structure
                //
                if (ReferenceEquals(Modulus, null))
                {
                    throw new System.ArgumentException(Hashing.ResourceStrings.QuITZc9km(51704));
                }

                // The input is read as an unsigned big-endian integer and must be below the
                // modulus, because a value at or above n would not survive reduction mod n.
                BigNumber bi1 = new BigNumber(input);
                if (bi1 >= Modulus)
                {
                    throw new System.ArgumentException(Hashing.ResourceStrings.QuITZc9km(51730));
                }

                // Encrypt
                //
                // c = m^e mod n
                //
                bi1 = bi1.FXtM3r2Xvo(Exponent, Modulus);

                // ToByteArray drops leading zero bytes, so PadToLength restores them: with a
                // 256-byte key, a 255-byte result gets one 0x00 in front.
                byte[] enc = bi1.ToByteArray();

                // return adjusted block
                return PadToLength(enc, KeySizeBytes);
            }

            // Decrypt with private key
            // Or sign with the private key
            // skip padding check
            //
            //  m = c^d mod n
            //
            public byte[] PrivateDecrypt(byte[] input)
            {
                // check input length
                // Length should be same of modulus
                //
                if (input.Length != KeySizeBytes)
                {
                    throw new System.ArgumentException(Hashing.ResourceStrings.QuITZc9km(51632));
                }

                // checked for uninitialized structure
                //
                if (ReferenceEquals(PrivateExponent, null))
                {
                    throw new System.ArgumentException(Hashing.ResourceStrings.QuITZc9km(51776));
                }

                // Same range check as PublicEncrypt; Modulus is still required here even though
                // only PrivateExponent is checked for null.
                BigNumber bi1 = new BigNumber(input);
                if (bi1 >= Modulus)
                {
                    throw new System.ArgumentException(Hashing.ResourceStrings.QuITZc9km(51730));
                }

                // Decrypt
                //
                // m = c^d mod n
                //
                bi1 = bi1.FXtM3r2Xvo(PrivateExponent, Modulus);

                byte[] dec = bi1.ToByteArray();

                // return same length as modulus padding 0
                return PadToLength(dec, KeySizeBytes);
            }

            /// <summary>
            /// A wrong signature length returns false instead of throwing; the public operation
            /// then yields the encoded block, which must be 00 01, a run of FF, 00, and then a
            /// 34-byte MD5 DigestInfo (18-byte prefix plus 16-byte digest), for example 2 + 91 FF +
            /// 1 + 34 = 128 bytes for a 1024-bit key.
            /// </summary>
            public bool VerifySignature(byte[] hash, byte[] signature)
            {
                int sLen = signature.Length;

                // check length
                // compare to the size of modulus
                //
                if (sLen != KeySizeBytes)
                {
                    return false;
                }

                byte[] dec = PublicEncrypt(signature);

                // check the first padding for correct blocktype
                //
                if (dec[0] != 0 || dec[1] != 1)
                {
                    return false;
                }

                // locate BT | PS | 0x00 | D
                //
                for (int i = dec.Length, n = 2; n < i - 1; n++)
                {
                    byte pad = dec[n];
                    if (pad == 0)
                    {
                        // skip 0x00
                        //
                        n++;

                        // get D (the rest)
                        //
                        int dataLen = (i - n);

                        // is MD5
                        if (dataLen == 34)
                        {
                            // OID = 06 08 2A 86 48 86 F7 0D 02 05
                            //
                            if (dec[n + 13] != 5)
                            {
                                return false;
                            }

                            // This write changes only dec, a fresh array from PublicEncrypt, and
                            // leaves the caller's signature array alone.
                            dec[n + 13] = 0;

                            // check hash OID
                            if (!MatchBytes(dec, n, AlgorithmIdentifierBytes, 0, 18))
                            {
                                return false;
                            }

                            // verify the hash value with the signature
                            return MatchBytes(dec, n + 18, hash, 0, 16);
                        }

                        return false;
                    }

                    // must be 0xFF
                    // invalid padding
                    //
                    else if (pad != 0xff)
                    {
                        break;
                    }
                }

                return false;
            }

            /// <summary>
            /// The incoming value is converted by Hashing.ResourceStrings.fFrS6tZ3R, and the result
            /// is used as the digest; it needs at least 16 bytes for the comparison.
            /// </summary>
            public bool VerifyData(byte[] hash, byte[] signature)
            {
                // we need to convert it to byte data
                //
                byte[] hashbyte = Hashing.ResourceStrings.fFrS6tZ3R(hash);

                return VerifySignature(hashbyte, signature);
            }

            /// <summary>
            /// Both overrides are raw operations with the same length and range rules as
            /// PublicEncrypt and PrivateDecrypt.
            /// </summary>
            public override byte[] EncryptValue(byte[] rgb)
            {
                // public encryption
                // no padding applied
                //
                return PublicEncrypt(rgb);
            }

            public override byte[] DecryptValue(byte[] rgb)
            {
                // private decryption
                // no unpad applied
                //
                return PrivateDecrypt(rgb);
            }

            public override string KeyExchangeAlgorithm
            {
                get { return Hashing.ResourceStrings.QuITZc9km(51818); }
            }

            public override string SignatureAlgorithm
            {
                get { return Hashing.ResourceStrings.QuITZc9km(51852); }
            }

            /// <summary>
            /// The size is reported in bits from KeySizeBytes; the setter always throws, so the
            /// size can only be fixed through a constructor.
            /// </summary>
            public override int KeySize
            {
                get { return KeySizeBytes * 8; }
                set { throw new System.ArgumentException(); }
            }

            /// <summary>
            /// Drops the references to all key parts; after this, PublicEncrypt throws because
            /// Modulus is null.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                Modulus = Exponent = PrimeP =
                    PrimeQ = ExponentP = ExponentQ =
                        CrtCoefficient = PrivateExponent = null;
            }

            // Compare Array helper
            private bool MatchBytes(byte[] a, int aStart, byte[] b, int bStart, int count)
            {
                // Compares count bytes from each start offset; callers must keep both ranges in
                // bounds, or the indexing throws IndexOutOfRangeException.
                for (int n = 0; n < count; n++)
                {
                    if (a[n + aStart] != b[n + bStart])
                    {
                        return false;
                    }
                }
                return true;
            }

            // fill-up bits with zero
            // make up the length stated in the len parameter
            //
            internal byte[] PadToLength(byte[] array, int len)
            {
                // zeroesToAdd first holds the current length and later becomes the number of
                // leading zeros.
                int zeroesToAdd = array.Length;

                // already has enough length
                if (zeroesToAdd >= len)
                {
                    // Arrays that are already long enough are returned as they are and never
                    // truncated.
                    return array;
                }

                byte[] adjusted = new byte[len];

                zeroesToAdd = len - zeroesToAdd;
                for (int i = 0; i < zeroesToAdd; i++)
                {
                    adjusted[i] = 0;
                }

                // The data is right-aligned: padding 3 bytes to length 5 puts two zeros at indexes
                // 0 and 1 and the data at indexes 2 to 4.
                Array.Copy(array, 0, adjusted, zeroesToAdd, array.Length);

                return adjusted;
            }

            /// <summary>
            /// The third argument to String.Compare makes the match case-insensitive; on a match
            /// the element text is base64-decoded (invalid text throws FormatException) and stored
            /// through num, and on no match num is left unchanged and false is returned.
            /// </summary>
            private bool TryReadBigNumber(XmlReader xtr, string name, string check,
                                    ref BigNumber num)
            {
                if (String.Compare(name, check, true) != 0)
                    return false;

                string value = xtr.ReadString();
                byte[] octets = Convert.FromBase64String(value);

                BigNumber bi = new BigNumber(octets);
                num = bi;

                return true;
            }

            /// <summary>
            /// Runs before the first use of the class, so AlgorithmIdentifierBytes is filled in
            /// before VerifySignature reads it.
            /// </summary>
            static PaddedRsaProvider()
            {
                // Hash OID prefix, compared after the last OID byte is cleared
                //
                AlgorithmIdentifierBytes = new byte[]
                {
                    0x30,   // SEQUENCE
                    0x20,   // Length = 32 
	                0x30,   // SEQUENCE
	                0x0C,   // Length = 12 
		            0x06,   // OBJECT IDENTIFIER
		            0x08,   // Length = 8 
		            0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x02, 0x00,
		            0x05,   // NULL
		            0x00,   // Length = 0 
	                0x04,   // OCTET STRING
	                0x10,   // Length = 16
                    // MD5 Hash Value (16 bytes) ...
                };
            }
        }

        internal partial class BigNumber
        {
            // Fields

            private uint length;
            /// <summary>
            /// words holds 32-bit words least significant first (words[0] is the lowest), and
            /// length counts the words in use, which can be fewer than words.Length.
            /// </summary>
            private uint[] words;

            // Constructors

            public BigNumber(Sign sign, uint len)
            {
                length = 0x00000001;
                // The len words are zero-initialised and all counted as in use, which gives the
                // product buffer that operator * fills.
                words = new uint[len];
                length = len;
            }

            public BigNumber(BigNumber bi)
            {
                length = 0x00000001;
                // Clone copies the whole array, including any slots beyond length.
                words = (uint[])bi.words.Clone();
                length = bi.length;
            }

            public BigNumber(BigNumber bi, uint len)
            {
                length = 0x00000001;
                words = new uint[len];

                // Only the used words are copied into the new array of len words; len must be at
                // least bi.length, or the copy throws.
                for (uint n = 0; n < bi.length; n++)
                {
                    words[n] = bi.words[n];
                }

                length = bi.length;
            }

            /// <summary>
            /// Full 4-byte groups are taken from the end of the big-endian input, and the 1 to 3
            /// leftover leading bytes form the top word: 01 02 03 04 05 gives length 2, words[0] =
            /// 0x02030405 and words[1] = 0x01.
            /// </summary>
            public BigNumber(byte[] inData)
            {
                length = 0x00000001;
                length = (uint)inData.Length >> 2;

                int leftOver = inData.Length & 0x3;
                if (leftOver != 0)
                {
                    // length not multiple of 4
                    length++;
                }

                words = new uint[length];

                for (int i = inData.Length - 1, j = 0; i >= 3; i -= 4)
                {
                    words[j] =
                        (uint)((inData[i - 3] << 24) |
                        (inData[i - 2] << 16) |
                        (inData[i - 1] << 8) |
                        (inData[i - 0]));

                    j++;
                }

                switch (leftOver)
                {
                    case 1:
                        words[length - 1] = (uint)inData[0];
                        break;

                    case 2:
                        words[length - 1] = (uint)((inData[0] << 8) | inData[1]);
                        break;

                    case 3:
                        words[length - 1] = (uint)(
                            (inData[0] << 16) | (inData[1] << 8) | inData[2]);
                        break;

                    default:
                        break;
                }

                x3y();
            }

            /// <summary>
            /// Holds a single word with length 1; unlike the other value constructors, it does not
            /// call x3y.
            /// </summary>
            public BigNumber(uint ui)
            {
                length = 0x00000001;
                uint[] inData = new uint[1];
                inData[0] = ui;
                words = inData;
            }

            /// <summary>
            /// The low 32 bits go to words[0] and the high 32 bits to words[1], and x3y is called
            /// afterwards.
            /// </summary>
            public BigNumber(ulong ul)
            {
                length = 0x00000001;
                uint[] inData = new uint[2];
                inData[0] = (uint)ul;
                inData[1] = (uint)(ul >> 32);
                words = inData;
                length = 2;

                x3y();
            }

            // Implicit Conversions

            public static implicit operator BigNumber(uint value)
            {
                return (new BigNumber(value));
            }

            /// <summary>
            /// Negative ints are rejected, so every BigNumber built from an int is non-negative.
            /// </summary>
            public static implicit operator BigNumber(int value)
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(Hashing.ResourceStrings.QuITZc9km(51940));
                }

                return (new BigNumber((uint)value));
            }

            public static implicit operator BigNumber(ulong value)
            {
                return (new BigNumber(value));
            }

            // Arithmetic Operators

            public static BigNumber operator +(BigNumber bi1, BigNumber bi2)
            {
                // A zero operand returns a copy of the other operand, so the sum never shares
                // words with an input.
                if (bi1 == 0U)
                {
                    return new BigNumber(bi2);
                }

                if (bi2 == 0U)
                {
                    return new BigNumber(bi1);
                }

                return BigMath.K31(bi1, bi2);
            }

            /// <summary>
            /// Subtraction is unsigned: if bi1 is zero and bi2 is not, or Q34 reports Negative, an
            /// ArithmeticException is thrown (5 - 7 throws), and equal operands give 0.
            /// </summary>
            public static BigNumber operator -(BigNumber bi1, BigNumber bi2)
            {
                if (bi2 == 0U)
                {
                    return new BigNumber(bi1);
                }

                if (bi1 == 0U)
                {
                    throw new ArithmeticException();
                }

                switch (BigMath.Q34(bi1, bi2))
                {
                    case Sign.Zero:
                        return 0U;

                    case Sign.Positive:
                        return BigMath.C3b(bi1, bi2);

                    case Sign.Negative:
                        throw new ArithmeticException();

                    default:
                        throw new Exception();
                }
            }

            /// <summary>
            /// A negative divisor uses its absolute value and then negates the remainder: 7 % -3
            /// gives -(7 mod 3) = -1.
            /// </summary>
            public static int operator %(BigNumber bi, int i)
            {
                if (i > 0)
                    return (int)BigMath.W3x(bi, (uint)i);
                else
                    return -(int)BigMath.W3x(bi, (uint)-i);
            }

            public static uint operator %(BigNumber bi, uint ui)
            {
                return BigMath.W3x(bi, ui);
            }

            /// <summary>
            /// s3J returns an array whose index 0 is used as the quotient by operator / and index 1
            /// as the remainder here.
            /// </summary>
            public static BigNumber operator %(BigNumber bi1, BigNumber bi2)
            {
                return BigMath.s3J(bi1, bi2)[1];
            }

            /// <summary>
            /// Only positive int divisors are accepted; zero or a negative value throws
            /// ArithmeticException.
            /// </summary>
            public static BigNumber operator /(BigNumber bi, int i)
            {
                if (i > 0)
                {
                    return BigMath.a35(bi, (uint)i);
                }
                else
                {
                    throw new ArithmeticException();
                }
            }

            public static BigNumber operator /(BigNumber bi1, BigNumber bi2)
            {
                return BigMath.s3J(bi1, bi2)[0];
            }

            /// <summary>
            /// The product needs at most the sum of the operands' word counts, so a 2-word by
            /// 3-word multiply gets a 5-word zeroed buffer that MultiplyAccumulate fills.
            /// </summary>
            public static BigNumber operator *(BigNumber bi1, BigNumber bi2)
            {
                // ~O(N^2)
                if (bi1 == 0U || bi2 == 0U)
                {
                    return 0U;
                }

                // These checks reject a length larger than the backing array before
                // MultiplyAccumulate reads those words.
                if (bi1.words.Length < bi1.length)
                {
                    throw new IndexOutOfRangeException(Hashing.ResourceStrings.QuITZc9km(51954));
                }
                if (bi2.words.Length < bi2.length)
                {
                    throw new IndexOutOfRangeException(Hashing.ResourceStrings.QuITZc9km(51990));
                }

                BigNumber bi = new BigNumber(
                    Sign.Positive, bi1.length + bi2.length);

                BigMath.MultiplyAccumulate(
                    bi1.words, 0, bi1.length,
                    bi2.words, 0, bi2.length,
                    bi.words, 0);

                bi.x3y();

                return bi;
            }

            /// <summary>
            /// Negative factors throw, 0 and 1 take shortcuts (1 returns a copy), and any other
            /// factor uses single-word multiplication.
            /// </summary>
            public static BigNumber operator *(BigNumber bi, int i)
            {
                if (i < 0)
                {
                    throw new ArithmeticException();
                }

                if (i == 0)
                {
                    return 0U;
                }

                if (i == 1)
                {
                    return new BigNumber(bi);
                }

                return BigMath.MultiplyByWord(bi, (uint)i);
            }

            // Bitwise Operators

            public static BigNumber operator <<(BigNumber bi, int i)
            {
                return BigMath.ShiftLeft(bi, i);
            }

            public static BigNumber operator >>(BigNumber bi, int i)
            {
                return BigMath.ShiftRight(bi, i);
            }

            // Other Functions

            public int BitLength()
            {
                // x3y is called first; n then drops by one for each shift of the mask, which
                // starts at ReC, until the mask hits a set bit in the top word, and 32 is added
                // for each lower word, so two words with 5 shifts give 27 + 32 = 59.
                this.x3y();

                uint hi = words[length - 1];
                uint mask = ReC;

                uint n = 32;
                while (n > 0 && (hi & mask) == 0)
                {
                    n--;
                    mask >>= 1;
                }

                n += ((length - 1) << 5);

                return (int)n;
            }

            public bool TestBit(int bitNum)
            {
                if (bitNum < 0)
                    throw new IndexOutOfRangeException(Hashing.ResourceStrings.QuITZc9km(52026));

                // bitNum 37 selects word 1, bit 5; a bit beyond the words array throws
                // IndexOutOfRangeException.
                uint bytePos = (uint)(bitNum >> 5);              // divide by 32
                byte bitPos = (byte)(bitNum & 0x1F);             // get the lowest 5bits

                uint mask = (uint)1 << bitPos;
                bool isSet = (words[bytePos] & mask) == mask;

                return isSet;
            }

            // in portable Integer Format (unsigned)
            public byte[] ToByteArray()
            {
                return this.ToBigEndianBytes();
            }

            // in portable Integer Format (unsigned)
            public byte[] ToBigEndianBytes()
            {
                // Zero is written as a single 0x00 byte instead of an empty array.
                if (this == 0U)
                {
                    return (new byte[1]);
                }
                else
                {
                    int bits = this.BitLength();
                    int bytes = (bits >> 3);    // or divide by 8

                    if ((bits & 0x7) != 0)    // check for uneven bit boundary
                    {
                        bytes++;
                    }

                    byte[] outData = new Byte[bytes];

                    // map uint to octet (bytes in the output can be more
                    // than 4 bytes, so first we handle the unever length
                    //
                    // 5 % 4 = 1
                    int r = (bytes & 0x03);
                    if (r == 0)
                    {
                        r = 4;
                    }

                    int x = 0;
                    for (int n = (int)this.length - 1; n >= 0; n--)
                    {
                        uint value = this.words[n];
                        for (int k = r - 1; k >= 0; k--)
                        {
                            outData[x + k] = (byte)(value & 0xFF);
                            value >>= 8;
                        }
                        x += r;
                        r = 4;
                    }

                    return outData;
                }
            }

            /// <summary>
            /// The value matches only when one word is in use; x3y may first reduce length, so this
            /// comparison can change bi's length field.
            /// </summary>
            public static bool operator ==(BigNumber bi, uint ui)
            {
                if (bi.length != 1)
                {
                    bi.x3y();
                }

                return (bi.length == 1 && bi.words[0] == ui);
            }
        }

        /// <summary>
        /// Carries LicenseProviderAttribute for the outer provider; ValidateLicense asks
        /// LicenseManager to validate the provider type, and LicenseManager throws LicenseException
        /// when no valid license is granted.
        /// </summary>
        [LicenseProviderAttribute(typeof(ProtectedLicenseProvider))]
        private class LicenseValidator
        {
            private void ValidateLicense()
            {
                LicenseManager.Validate(typeof(ProtectedLicenseProvider));
            }
        }

        /// <summary>
        /// A License that stores the owner and key passed in, returns the key from LicenseKey, and
        /// releases nothing on Dispose.
        /// </summary>
        private class ProviderLicense : License
        {
            private object owner;
            private string licenseKey;

            public ProviderLicense(object owner, string key)
            {
                this.owner = owner;
                this.licenseKey = key;
            }

            public override string LicenseKey
            {
                get { return licenseKey; }
            }

            public override void Dispose()
            {
            }
        }

        private partial class ExpiryChecker
        {
            /// <summary>
            /// Runs once per timer tick: it counts the tick, forwards the count, validates, and
            /// once Y8KmKuI8OE reaches ypXAX2XBjl it applies the expiry actions chosen by the
            /// policy flags.
            /// </summary>
            internal void OnTimerTick(object e)
            {
                // Holding SyncRoot serialises ticks with any other code that locks the same
                // object, so the tick counter and the shared count change atomically.
                lock (ProtectedLicenseProvider.SyncRoot)
                {
                    state.Y8KmKuI8OE++;

                    // The updated tick count is passed to stF on the service instance returned by
                    // GPe.
                    LicenseCoordinator.LicenseService.GPe().stF(state.Y8KmKuI8OE);

                    // validate assembly and check usage count
                    ProtectedLicenseProvider.dNUiBXEsEi(ref state, assemblyType, true, null);

                    // The expiry path runs on every tick once the tick count reaches the policy
                    // threshold, not only on the first such tick.
                    if (state.Y8KmKuI8OE >= policy.ypXAX2XBjl)
                    {
                        // never called before
                        if (!counted)
                        {
                            // The counted flag ensures this checker adds to the shared
                            // Counter.CurrentCount only once, however many ticks pass the
                            // threshold.
                            Counter.CurrentCount++;

                            counted = true;
                        }

                        if ((policy.XT7A2F9vpZ && Counter.MaxCount <= Counter.CurrentCount) ||        // when until all called
                            (!policy.XT7A2F9vpZ && Counter.CurrentCount > 0))               // when called at least once
                        {
                            // NyEmyFlSXb chooses which license type is passed to p3D.
                            if (policy != null && policy.NyEmyFlSXb)
                            {
                                LicenseCoordinator.LicenseService.GPe().p3D(TimerAction.LicenseType.p81DdliPqUT27W5Gx1);
                            }
                            else
                            {
                                LicenseCoordinator.LicenseService.GPe().p3D(TimerAction.LicenseType.Q3G);
                            }

                            // The value M3l returns goes to jtU when the source is HDD and to Mt6
                            // when it is ExternalAssembly; any other source skips both calls.
                            if (LicenseCoordinator.LicenseService.GPe().xtp() ==
                                HostLocations.LicenseSource.HDD)
                            {
                                LicenseCoordinator.LicenseService.GPe().jtU(LicenseCoordinator.LicenseService.GPe().M3l());
                            }

                            if (LicenseCoordinator.LicenseService.GPe().xtp() ==
                                HostLocations.LicenseSource.ExternalAssembly)
                            {
                                LicenseCoordinator.LicenseService.GPe().Mt6(LicenseCoordinator.LicenseService.GPe().M3l());
                            }


                            // The timer is disposed once the lapse has been handled, so it
                            // schedules no further ticks.
                            CheckTimer.Dispose();

                            if (policy.KILAhQqOoR)
                            {
                                int cr;
                                // Remaining ticks are clamped at zero: with a threshold of 10 and
                                // 12 ticks, -2 becomes 0.
                                cr = policy.ypXAX2XBjl - state.Y8KmKuI8OE;
                                if (cr < 0)
                                {
                                    cr = 0;
                                }

                                // Three placeholders in the HSqAwppj1G template are replaced with
                                // the tick count, the threshold and the remaining ticks.
                                string poky = policy.HSqAwppj1G;
                                poky = poky.Replace(
                                    ProtectedLicenseProvider.DefaultSettings.yNQWyLlOkl,
                                    state.Y8KmKuI8OE.ToString());
                                poky = poky.Replace(
                                    ProtectedLicenseProvider.DefaultSettings.bNPWsYwrYQ,
                                    policy.ypXAX2XBjl.ToString());
                                poky = poky.Replace(
                                    ProtectedLicenseProvider.DefaultSettings.JhVWC8tGVn,
                                    cr.ToString());

                                if (policy.aH2AKKcenR)
                                {
                                    if (ProtectedLicenseProvider.IsTrialMode)
                                    {
                                        // In trial mode a reminder timer starts, first due after
                                        // LicenseStatus and then repeating every 30000 ms.
                                        ProtectedLicenseProvider.ReminderTask.ReminderTimer =
                                            new System.Threading.Timer(
                                                new ProtectedLicenseProvider.ReminderTask().Remind,
                                                null,
                                                ProtectedLicenseProvider.LicenseStatus,
                                                30000);
                                    }

                                    try
                                    {
                                        // The main window is disabled before the message is shown;
                                        // any exception is ignored, so a failure here does not
                                        // stop the message.
                                        ProtectedLicenseProvider.EnableWindow(
                                            Process.GetCurrentProcess().MainWindowHandle,
                                            false);
                                    }
                                    catch
                                    {
                                    }
                                }

                                // The message is shown only when KILAhQqOoR is set, after any
                                // window disabling.
                                ProtectedLicenseProvider.ShowMessage(
                                    poky);
                            }

                            // The same aH2AKKcenR flag that disables the window also ends the
                            // process here, after any message.
                            if (policy.aH2AKKcenR)
                            {
                                try
                                {
                                    // The current process ends with exit code 1; exceptions are
                                    // swallowed so the callback itself does not throw.
                                    ProtectedLicenseProvider.TerminateProcess(
                                        ProtectedLicenseProvider.GetCurrentProcess(),
                                        1);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
