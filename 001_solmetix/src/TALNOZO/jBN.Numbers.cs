using System;
using System.ComponentModel;
using System.Numerics;
using System.Xml;
using oBd;

namespace TALNOZO
{
	internal partial class jBN : LicenseProvider
	{
		/// <summary>
		/// Non-negative big number. The magnitude is kept as little-endian words in CHi, of which
		/// the low rHu are in use, because Jer reads and writes them directly. The arithmetic
		/// itself is done by System.Numerics.BigInteger.
		/// </summary>
		internal partial class feL
		{
			/// <summary>
			/// Sign of a new number. Only the positive sign is used: feL holds magnitudes.
			/// </summary>
			internal enum ne1
			{
				CjO = 1
			}

			private uint rHu = 1;

			private uint[] CHi;

			public feL(ne1 sign, uint length)
			{
				CHi = new uint[length];
				rHu = length;
			}

			public feL(uint value)
			{
				CHi = new uint[] { value };
			}

			/// <summary>
			/// Reads the bytes as an unsigned big-endian number, the byte order of RSA key parts
			/// and signatures.
			/// </summary>
			public feL(byte[] data)
			{
				byte[] littleEndian = new byte[data.Length + 1];
				for (int i = 0; i < data.Length; i++)
				{
					littleEndian[i] = data[data.Length - 1 - i];
				}
				// The extra zero byte keeps BigInteger from reading a high first byte as a sign.
				SetValue(new BigInteger(littleEndian));
			}

			private feL(BigInteger value)
			{
				SetValue(value);
			}

			private void SetValue(BigInteger value)
			{
				byte[] bytes = value.ToByteArray();
				CHi = new uint[Math.Max(1, (bytes.Length + 3) / 4)];
				rHu = (uint)CHi.Length;
				for (int i = 0; i < bytes.Length; i++)
				{
					CHi[i >> 2] |= (uint)bytes[i] << ((i & 3) * 8);
				}
				THA();
			}

			private BigInteger ToBigInteger()
			{
				byte[] bytes = new byte[rHu * 4 + 1];
				for (int i = 0; i < rHu * 4; i++)
				{
					bytes[i] = (byte)(CHi[i >> 2] >> ((i & 3) * 8));
				}
				return new BigInteger(bytes);
			}

			/// <summary>
			/// Drops leading zero words from the length, keeping at least one word.
			/// </summary>
			internal void THA()
			{
				while (rHu > 0 && CHi[rHu - 1] == 0)
				{
					rHu--;
				}
				if (rHu == 0)
				{
					rHu = 1;
				}
			}

			/// <summary>
			/// Modular power this^exponent mod modulus.
			/// </summary>
			internal feL tHE(feL exponent, feL modulus)
			{
				return new feL(BigInteger.ModPow(ToBigInteger(), exponent.ToBigInteger(), modulus.ToBigInteger()));
			}

			/// <summary>
			/// Unsigned big-endian bytes without leading zeros. Zero gives a single zero byte.
			/// </summary>
			internal byte[] zH8()
			{
				byte[] bytes = ToBigInteger().ToByteArray();
				int length = bytes.Length;
				while (length > 1 && bytes[length - 1] == 0)
				{
					length--;
				}
				byte[] result = new byte[length];
				for (int i = 0; i < length; i++)
				{
					result[i] = bytes[length - 1 - i];
				}
				return result;
			}

			/// <summary>
			/// Division with remainder: the quotient at index 0, the remainder at index 1. A zero
			/// divisor throws DivideByZeroException.
			/// </summary>
			internal static feL[] ee1(feL dividend, feL divisor)
			{
				BigInteger remainder;
				BigInteger quotient = BigInteger.DivRem(dividend.ToBigInteger(), divisor.ToBigInteger(), out remainder);
				return new feL[2] { new feL(quotient), new feL(remainder) };
			}

			public static explicit operator feL(uint value)
			{
				return new feL(value);
			}

			public static feL operator *(feL left, feL right)
			{
				return new feL(left.ToBigInteger() * right.ToBigInteger());
			}

			public static feL operator %(feL dividend, feL divisor)
			{
				return ee1(dividend, divisor)[1];
			}

			public static uint operator %(feL dividend, uint divisor)
			{
				return (uint)(dividend.ToBigInteger() % divisor);
			}

			public static bool operator >=(feL left, feL right)
			{
				return left.ToBigInteger() >= right.ToBigInteger();
			}

			public static bool operator <=(feL left, feL right)
			{
				return left.ToBigInteger() <= right.ToBigInteger();
			}

			public static bool operator ==(feL value, uint word)
			{
				value.THA();
				return value.rHu == 1 && value.CHi[0] == word;
			}

			public static bool operator !=(feL value, uint word)
			{
				return !(value == word);
			}

			/// <summary>
			/// Arithmetic modulo a fixed modulus, for the inverse in Jer.Qeh.
			/// </summary>
			private sealed class Pek
			{
				private readonly BigInteger modulus;

				public Pek(feL modulus)
				{
					this.modulus = modulus.ToBigInteger();
				}

				/// <summary>
				/// (minuend - subtrahend) mod modulus, in the range 0 to modulus - 1.
				/// </summary>
				public feL IHB(feL minuend, feL subtrahend)
				{
					BigInteger difference = (minuend.ToBigInteger() - subtrahend.ToBigInteger()) % modulus;
					if (difference.Sign < 0)
					{
						difference += modulus;
					}
					return new feL(difference);
				}
			}
		}

		internal partial class teT
		{
			static teT()
			{
				// DER DigestInfo prefix for MD5 (OID 1.2.840.113549.2.5), followed by the 16-byte
				// digest.
				Buffer = new byte[]
				{
					0x30, 0x20, 0x30, 0x0C, 0x06, 0x08, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x02, 0x05, 0x05, 0x00, 0x04, 0x10
				};
			}

			/// <summary>
			/// RSA PKCS#1 v1.5 signature check of data with its MD5 digest. The signature must be
			/// keySizeBytes long. A missing key or a signature not below the modulus throws from
			/// EncryptRaw.
			/// </summary>
			internal bool tHr(byte[] data, byte[] signature)
			{
				byte[] digest = YBA.Mbh(data);
				int digestInfoStart = keySizeBytes - Buffer.Length - digest.Length;
				// The padding string of 0xFF bytes must be at least eight bytes long.
				if (signature.Length != keySizeBytes || digestInfoStart < 11)
				{
					return false;
				}
				// Expected block: 00 01 FF..FF 00 DigestInfo digest.
				byte[] expected = new byte[keySizeBytes];
				expected[1] = BlockTypePrivate;
				for (int i = 2; i < digestInfoStart - 1; i++)
				{
					expected[i] = 0xFF;
				}
				Buffer.CopyTo(expected, digestInfoStart);
				digest.CopyTo(expected, digestInfoStart + Buffer.Length);
				byte[] block = EncryptRaw(signature);
				if (block.Length != expected.Length)
				{
					return false;
				}
				int difference = 0;
				for (int i = 0; i < block.Length; i++)
				{
					difference |= block[i] ^ expected[i];
				}
				return difference == 0;
			}

			/// <summary>
			/// Reads a Base64 key part when the element name matches key, ignoring case.
			/// </summary>
			private static bool vH3(XmlReader reader, string name, string key, ref feL value)
			{
				if (string.Compare(name, key, true) != 0)
				{
					return false;
				}
				value = new feL(Convert.FromBase64String(reader.ReadString()));
				return true;
			}

			/// <summary>
			/// Left-pads with zero bytes to length; longer input is returned unchanged.
			/// </summary>
			private static byte[] vHb(byte[] data, int length)
			{
				if (data.Length >= length)
				{
					return data;
				}
				byte[] result = new byte[length];
				Array.Copy(data, 0, result, length - data.Length, data.Length);
				return result;
			}
		}
	}
}
