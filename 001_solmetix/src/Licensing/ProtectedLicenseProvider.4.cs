using System;
using System.Runtime.InteropServices;
using System.Web.Services;
using System.ComponentModel;

namespace Licensing
{
    internal partial class ProtectedLicenseProvider : System.ComponentModel.LicenseProvider
    {
        internal partial class BigNumber
        {
            private sealed partial class BigMath
            {
                #region Bitwise Operations

                public static BigNumber ShiftLeft(BigNumber value, int shift)
                {
                    if (Hashing.ResourceStrings.irOXIcP9Y(864))
                    {
                        BigNumber empty = default(BigNumber);
                        return empty;
                    }
                    if (shift == 0)
                        return new BigNumber(value, value.length + 1);
                    int wordShift = shift >> 5;
                    shift &= 0x1f;
                    BigNumber result = new BigNumber(Sign.bUi7dZ3LqR, value.length + 1 + (uint)wordShift);
                    uint index = 0;
                    uint lenMin = value.length;
                    if (shift != 0)
                    {
                        uint hi32Bits = 0;
                        while (index < lenMin)
                        {
                            uint block = value.words[index];
                            result.words[index + wordShift] = (block << shift) | hi32Bits;
                            hi32Bits = block >> (32 - shift);
                            ++index;
                        }
                        result.words[index + wordShift] = hi32Bits;
                    }
                    else
                        while (index < lenMin)
                        {
                            result.words[index + wordShift] = value.words[index];
                            ++index;
                        }

                    result.x3y();

                    return result;
                }

                public static BigNumber ShiftRight(BigNumber value, int shift)
                {
                    if (Hashing.ResourceStrings.irOXIcP9Y(868))
                    {
                        BigNumber empty = default(BigNumber);
                        return empty;
                    }
                    if (shift == 0) return new BigNumber(value);
                    int wordShift = shift >> 5;
                    int bitShift = shift & 0x1f;

                    BigNumber ret = new BigNumber(Sign.bUi7dZ3LqR, value.length - (uint)wordShift + 1);

                    uint index = (uint)(ret.words.Length - 1);

                    if (bitShift != 0)
                    {
                        uint lo32Bits = 0;
                        while (index-- > 0)
                        {
                            uint block = value.words[index + wordShift];
                            ret.words[index] = (block >> shift) | lo32Bits;
                            lo32Bits = (block << (32 - shift));
                        }
                    }
                    else
                        while (index-- > 0)
                            ret.words[index] = value.words[index + wordShift];

                    ret.x3y();

                    return ret;
                }

                public static BigNumber MultiplyByWord(BigNumber value, uint multiplier)
                {
                    if (Hashing.ResourceStrings.irOXIcP9Y(872))
                    {
                        BigNumber empty = default(BigNumber);
                        return empty;
                    }
                    BigNumber res = new BigNumber(Sign.bUi7dZ3LqR, value.length + 1);
                    uint i = 0;
                    ulong sum = 0;

                    while (i < value.length)
                    {
                        sum += ((ulong)value.words[i]) * ((ulong)multiplier);
                        res.words[i] = (uint)sum;
                        sum = sum >> 32;
                        ++i;
                    }

                    res.words[i] = (uint)sum;
                    res.x3y();
                    return res;
                }

                public static void MultiplyAccumulate(uint[] left, uint leftOffset, uint leftCount, uint[] right, uint rightOffset, uint rightCount, uint[] destination, uint destinationOffset)
                {
                    if (Hashing.ResourceStrings.irOXIcP9Y(876))
                    {
                        return;
                    }
                    uint i = leftOffset;
                    uint j = leftOffset + leftCount;
                    uint jj1 = rightOffset;
                    uint jj2 = rightOffset + rightCount;
                    uint ii0 = destinationOffset;
                    while (i < j)
                    {
                        if (left[i] != 0)
                        {
                            ulong carry = 0;

                            uint ii = ii0;

                            for (uint jj = jj1; jj < jj2; ++jj, ++ii)
                            {
                                carry += ((ulong)left[i]) * ((ulong)right[jj]) + destination[ii];
                                destination[ii] = (uint)carry;
                                carry = carry >> 32;
                            }

                            if (carry != 0)
                                destination[ii] = (uint)carry;
                        }
                        ++i;
                        ++ii0;
                    }
                }

                public static void MultiplyAccumulateRange(uint[] left, int leftOffset, int leftCount, uint[] right, int rightOffset, int rightCount, uint[] destination, int destinationOffset, int destinationCount)
                {

                    if (Hashing.ResourceStrings.irOXIcP9Y(880))
                    {
                        return;
                    }
                    uint i = (uint)leftOffset;
                    uint j = i + (uint)leftCount;
                    uint jj1 = (uint)rightOffset;
                    uint jj2 = jj1 + (uint)rightCount;
                    uint ii0 = (uint)destinationOffset;
                    uint ii1 = ii0 + (uint)destinationCount;

                    while (i < j)
                    {
                        if (left[i] != 0)
                        {
                            ulong carry = 0;

                            uint ii = ii0;

                            for (uint jj = jj1; jj < jj2 && ii < ii1; ++jj, ++ii)
                            {
                                carry += ((ulong)left[i]) * ((ulong)right[jj]) + destination[ii];
                                destination[ii] = (uint)carry;
                                carry = carry >> 32;
                            }
                            if (carry != 0 && ii < ii1)
                                destination[ii] = (uint)carry;
                        }
                        ++i;
                        ++ii0;
                    }
                }

                /// <summary>
                /// Greatest common divisor
                /// </summary>
                public static BigNumber GreatestCommonDivisor(BigNumber first, BigNumber second)
                {
                    if (Hashing.ResourceStrings.irOXIcP9Y(884))
                    {
                        BigNumber empty = default(BigNumber);
                        return empty;
                    }
                    BigNumber x = first, y = second;
                    BigNumber yy = y;

                    while (x.length > 1)
                    {
                        yy = x;
                        x = y % x;
                        y = yy;
                    }

                    if (x == 0) return yy;

                    uint g = x.words[0];
                    uint yyy = y % g;

                    int shift = 0;

                    while (((yyy | g) & 1) == 0)
                    {
                        yyy >>= 1; g >>= 1; ++shift;
                    }

                    while (yyy != 0)
                    {
                        while ((yyy & 1) == 0) yyy >>= 1;

                        while ((g & 1) == 0) g >>= 1;

                        if (yyy >= g) yyy = (yyy - g) >> 1;
                        else g = (g - yyy) >> 1;
                    }

                    return (g << shift);
                }

                /// <summary>
                /// Modular multiplicative inverse
                /// </summary>
                public static uint ModInverseWord(BigNumber value, uint modulus)
                {
                    if (Hashing.ResourceStrings.irOXIcP9Y(888))
                    {
                        return 0;
                    }
                    uint m0 = modulus, m1 = value % modulus;
                    uint u0 = 0, u1 = 1, q;

                    while (m1 != 0)
                    {
                        if (m1 == 1)
                            return u1;

                        q = m0 / m1;
                        u0 += q * u1;
                        m0 %= m1;

                        if (m0 == 0)
                            break;

                        if (m0 == 1)
                            return (modulus - u0);

                        q = m1 / m0;
                        u1 += q * u0;
                        m1 %= m0;
                    }

                    return 0;
                }
                public static BigNumber ModInverse(BigNumber value, BigNumber modulus)
                {
                    if (Hashing.ResourceStrings.irOXIcP9Y(892))
                    {
                        BigNumber empty = default(BigNumber);
                        return empty;
                    }
                    if (modulus.length == 1)
                        return ModInverseWord(value, modulus.words[0]);

                    BigNumber[] u = { 0, 1 }, v = new BigNumber[2], lr = { 0, 0 };

                    int i = 0;
                    BigNumber x = modulus, y = value;

                    ModularContext modularContext = new ModularContext(modulus);

                    while (y != 0)
                    {
                        if (i > 1)
                        {
                            BigNumber next = modularContext.g3t(u[0], u[1] * v[0]);
                            u[0] = u[1];
                            u[1] = next;
                        }

                        BigNumber[] div = s3J(x, y);

                        v[0] = v[1];
                        v[1] = div[0];

                        lr[0] = lr[1];
                        lr[1] = div[1];

                        x = y;
                        y = div[1];

                        ++i;
                    }

                    if (lr[0] != 1)
                        throw new ArithmeticException(Hashing.ResourceStrings.QuITZc9km(52100));

                    return modularContext.g3t(u[0], u[1] * v[0]);
                }
                #endregion
            }
        }

        #region DCT Data Structures

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        internal struct NativeLicenseInfo
        {
            public IntPtr Handle;
            public int Size;

            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
            public string Name;
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 132)]
            public string Description;
            public uint Flags;
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Signature;
            public int Version;
            public uint Timestamp;
            public uint Checksum;
            public IntPtr Context;
            public NativeLicenseEntry PrimaryEntry;
            public NativeLicenseEntry SecondaryEntry;
            public NativeLicenseEntry TertiaryEntry;
            public bool IsEnabled;
            public NativeLicenseEntry ExtraEntry;
            public NativeLicenseEntry FallbackEntry;
            public int Count;
            public int Limit;
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        internal struct NativeLicenseEntry
        {
            public IntPtr Token;
            public NativeLicenseName PrimaryName;
            public NativeLicenseName SecondaryName;
            public int Rank;
        }

		[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
		internal delegate void LicenseEventHandler(object sender, LicenseEventArgs e);

		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        internal struct NativeLicenseName
        {
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Value;
        }

        #endregion
		
	}
}
