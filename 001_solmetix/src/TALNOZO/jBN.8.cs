/*
 * Implements multi-word unsigned integer arithmetic on feL values, whose 32-bit words sit in CHi
 * with rHu of them in use, and declares the COM interfaces the enclosing provider calls through.
 * Words are combined low word first, with a 64-bit accumulator whose top half carries into the
 * next word. The inverse routine for multi-word moduli runs Euclid's algorithm through ee1 and
 * hands single-word moduli to the word-sized routine. The GCD routine also moves from multi-word
 * Euclid steps to a word-sized binary method once the numbers fit in one word. The interfaces
 * return status codes rather than throwing.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TALNOZO
{
	internal partial class jBN : LicenseProvider
	{
		internal partial class feL
		{
			private sealed partial class Jer
			{
				/// <summary>
				/// Multiplies a multi-word value by one 32-bit factor, word by word from the low
				/// end. For example, one word 0xFFFFFFFF times 2 gives 0x1FFFFFFFE: the low word
				/// 0xFFFFFFFE is stored and 1 carries into the extra top word.
				/// </summary>
				public static feL qeR(feL value, uint factor)
				{
					feL result = default(feL);
					uint index = 0u;
					ulong carry = 0uL;
					bool skipProduct = oBd.YBA.Ubc(972);
					if (!skipProduct)
					{
						// One word more than the input is allocated so the final carry always has
						// a slot.
						result = new feL(feL.ne1.CjO, value.rHu + 1);
					}
					do
					{
						if (!skipProduct)
						{
							// A word product plus the incoming carry is at most (2^32-1)^2 +
							// (2^32-1), so it fits in the 64-bit accumulator.
							carry += (ulong)value.CHi[(int)index] * (ulong)factor;
							result.CHi[(int)index] = (uint)carry;
						}
						skipProduct = false;
						carry >>= 32;
					}
					while (++index < value.rHu);
					// After the loop, index equals rHu, so this writes the leftover carry into the
					// extra top word, which may be zero.
					result.CHi[(int)index] = (uint)carry;
					// THA runs only after every word, including the top one, has been written.
					result.THA();
					return result;
				}

				/// <summary>
				/// Adds the product of two word ranges into destination, starting at
				/// destinationStart, using schoolbook multiplication. Each left word's row is added
				/// in one word further along than the previous row. The sum builds on what
				/// destination already holds, so the caller needs at least leftLength + rightLength
				/// words there, zeroed to get a plain product. The body runs only when Ubc(976)
				/// returns true.
				/// </summary>
				public static void GeU(uint[] left, uint leftStart, uint leftLength, uint[] right, uint rightStart, uint rightLength, uint[] destination, uint destinationStart)
				{
					if (oBd.YBA.Ubc(976))
					{
						uint leftIndex = leftStart;
						uint leftEnd = leftIndex + leftLength;
						uint rightFirst = rightStart;
						uint rightEnd = rightFirst + rightLength;
						uint destinationIndex = destinationStart;
						while (leftIndex < leftEnd)
						{
							// A zero left word adds nothing to its row, so that row is skipped.
							// Its offset still advances below.
							if (left[leftIndex] != 0)
							{
								ulong carry = 0uL;
								uint target = destinationIndex;
								uint rightIndex = rightFirst;
								while (rightIndex < rightEnd)
								{
									// Multiplier times word, plus the existing destination word,
									// plus the carry is at most 2^64-1, so it cannot overflow.
									carry += (ulong)left[leftIndex] * (ulong)right[rightIndex] + destination[target];
									destination[target] = (uint)carry;
									carry >>= 32;
									rightIndex++;
									target++;
								}
								// The row's last carry is assigned, not added. No earlier row
								// reaches this word, so with a zeroed destination it is still
								// zero.
								if (carry != 0L)
								{
									destination[target] = (uint)carry;
								}
							}
							leftIndex++;
							destinationIndex++;
						}
					}
				}

				/// <summary>
				/// Works like GeU but stops writing at destinationStart + destinationLength. Only
				/// the low destinationLength words of the accumulated product are kept, and carries
				/// past that end are dropped. The int arguments are reinterpreted as unsigned
				/// offsets.
				/// </summary>
				public static void Ueg(uint[] left, int leftStart, int leftLength, uint[] right, int rightStart, int rightLength, uint[] destination, int destinationStart, int destinationLength)
				{
					if (oBd.YBA.Ubc(980))
					{
						uint leftIndex = (uint)leftStart;
						uint leftEnd = leftIndex + (uint)leftLength;
						uint rightFirst = (uint)rightStart;
						uint rightEnd = rightFirst + (uint)rightLength;
						uint destinationIndex = (uint)destinationStart;
						uint destinationEnd = destinationIndex + (uint)destinationLength;
						while (leftIndex < leftEnd)
						{
							if (left[leftIndex] != 0)
							{
								ulong carry = 0uL;
								uint target = destinationIndex;
								// A row stops early when it reaches destinationEnd, so later right
								// words of that row never contribute.
								for (uint rightIndex = rightFirst; rightIndex < rightEnd && target < destinationEnd; rightIndex++, target++)
								{
									carry += (ulong)left[leftIndex] * (ulong)right[rightIndex] + destination[target];
									destination[target] = (uint)carry;
									carry >>= 32;
								}
								if (carry != 0L && target < destinationEnd)
								{
									destination[target] = (uint)carry;
								}
							}
							leftIndex++;
							destinationIndex++;
						}
					}
				}

				/// <summary>
				/// Computes a greatest common divisor. Euclid's remainder steps run on feL values
				/// until the divisor is one word long, then binary GCD finishes on plain words.
				/// </summary>
				public static feL Te0(feL first, feL second)
				{
					uint divisorWord = 0u;
					uint dividendWord = 0u;
					int shift = 0;
					bool resume = oBd.YBA.Ubc(984);
					if (!resume)
					{
						feL divisor = first;
						feL dividend = second;
						feL previous = dividend;
						while (divisor.rHu > 1)
						{
							previous = divisor;
							divisor = dividend % divisor;
							dividend = previous;
						}
						// A zero divisor means the previous divisor divided evenly and is already
						// the GCD.
						if (divisor == 0u)
						{
							return previous;
						}
						divisorWord = divisor.CHi[0];
						// Reducing the dividend by the one-word divisor makes both operands fit in
						// 32 bits.
						dividendWord = dividend % divisorWord;
					}
					else
					{
						divisorWord >>= 1;
						shift++;
					}
					// Shared factors of two are stripped and counted in shift. For example, 12 and
					// 18 become 6 and 9 with shift 1, the odd loop leaves 3, and the result is 3
					// << 1 = 6.
					while (((dividendWord | divisorWord) & 1) == 0)
					{
						dividendWord >>= 1;
						divisorWord >>= 1;
						shift++;
					}
					// Halving after each subtraction is valid because the difference of two odd
					// numbers is even. The loop ends when dividendWord reaches zero, leaving the
					// odd part of the GCD in divisorWord.
					while (dividendWord != 0)
					{
						while ((dividendWord & 1) == 0)
						{
							dividendWord >>= 1;
						}
						while ((divisorWord & 1) == 0)
						{
							divisorWord >>= 1;
						}
						if (dividendWord >= divisorWord)
						{
							dividendWord = ((dividendWord - divisorWord) >> 1);
						}
						else
						{
							divisorWord = ((divisorWord - dividendWord) >> 1);
						}
					}
					return (feL)(divisorWord << shift);
				}

				/// <summary>
				/// Finds the inverse of value modulo a 32-bit modulus using extended Euclid with
				/// unsigned coefficients. The two coefficients stand for alternating signs, which
				/// is why one exit subtracts from modulus. It returns 0 when no inverse exists,
				/// including when value is a multiple of modulus.
				/// </summary>
				public static uint aeI(feL value, uint modulus)
				{
					uint first = 0u;
					uint second = 0u;
					uint firstFactor = 0u;
					uint secondFactor = 0u;
					bool resume = oBd.YBA.Ubc(988);
					if (!resume)
					{
						first = modulus;
						second = value % modulus;
						firstFactor = 0u;
						secondFactor = 1u;
					}
					while (resume || second != 0)
					{
						if (!resume)
						{
							// Reaching 1 in second means secondFactor is the positive coefficient.
							// For example, value 5 mod 7 reaches second = 1 with secondFactor 3,
							// and 5*3 = 15 ≡ 1.
							if (second == 1)
							{
								return secondFactor;
							}
							firstFactor += first / second * secondFactor;
							first %= second;
						}
						resume = false;
						if (first == 0)
						{
							break;
						}
						// Reaching 1 in first means firstFactor is a negative coefficient, so it
						// is mapped into range. For example, value 3 mod 7 gives firstFactor 2 and
						// returns 5, since 3*5 = 15 ≡ 1.
						if (first == 1)
						{
							return modulus - firstFactor;
						}
						secondFactor += second / first * firstFactor;
						second %= first;
					}
					return 0u;
				}

				/// <summary>
				/// Finds the inverse of value modulo a multi-word modulus with extended Euclid,
				/// using ee1 for division and IHB from a Pek built on the modulus to update
				/// coefficients. A one-word modulus goes to aeI instead.
				/// </summary>
				public static feL Qeh(feL value, feL modulus)
				{
					feL[] factors = null;
					feL[] quotients = null;
					feL[] remainders = null;
					int step = 0;
					feL dividend = null;
					feL divisor = null;
					Pek reducer = null;
					bool resume = oBd.YBA.Ubc(992);
					if (!resume)
					{
						if (modulus.rHu == 1)
						{
							return (feL)aeI(value, modulus.CHi[0]);
						}
						factors = new feL[2] { (feL)0u, (feL)1u };
						quotients = new feL[2];
						remainders = new feL[2] { (feL)0u, (feL)0u };
						step = 0;
						dividend = modulus;
						divisor = value;
						reducer = new Pek(modulus);
					}
					while (resume || divisor != 0u)
					{
						// Coefficient updates start only at step 2, because the recurrence needs a
						// quotient from two divisions back, which quotients[0] holds at this
						// point.
						if (step > 1)
						{
							feL next = reducer.IHB(factors[0], factors[1] * quotients[0]);
							factors[0] = factors[1];
							factors[1] = next;
						}
						resume = false;
						// Element 0 of the ee1 result is kept as a quotient, and element 1 becomes
						// the next divisor.
						feL[] division = ee1(dividend, divisor);
						quotients[0] = quotients[1];
						quotients[1] = division[0];
						remainders[0] = remainders[1];
						remainders[1] = division[1];
						dividend = divisor;
						divisor = division[1];
						step++;
					}
					// When the loop ends, remainders[1] is zero and remainders[0] is the last
					// nonzero remainder, the GCD. Anything but 1 means no inverse exists, and a
					// zero value also lands here.
					if (remainders[0] != 1u)
					{
						throw new ArithmeticException(oBd.YBA.lby(56466));
					}
					// One more coefficient update covers the final division.
					return reducer.IHB(factors[0], factors[1] * quotients[0]);
				}

				/// <summary>
				/// The constructor makes only this one static call and sets no fields.
				/// </summary>
				public Jer()
				{
					EBU.TBZ.SLV0fFIsptsZtjvFft17();
				}
			}
		}

		/// <summary>
		/// Declares calls that read, write, remove and walk named values, each carrying a flavor
		/// code. The results come back through out parameters, and the int return is a status code.
		/// </summary>
		internal interface IB2
		{
			[PreserveSig]
			int e5N([In] int flags);

			[PreserveSig]
			int F5G([In][MarshalAs(UnmanagedType.LPWStr)] string name);

			[PreserveSig]
			int V5p();

			[PreserveSig]
			int W5H([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, out object value, out int flavor);

			[PreserveSig]
			int n5g([In] int flags, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out nint names);

			[PreserveSig]
			int f5R([In] int flags, [MarshalAs(UnmanagedType.BStr)] out string name, out object value, out int flavor);

			[PreserveSig]
			int K5D([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] object value, [In] int flavor);
		}

		/// <summary>
		/// The runtime binds this COM interface by GUID and calls its methods by declaration order.
		/// Reordering, adding or removing members here would call the wrong vtable slots.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("44aca674-e8fc-11d0-a07c-00c04fb68820")]
		internal interface IBX
		{
			[PreserveSig]
			int Y5a(out IBX copy);

			[PreserveSig]
			int n5g([In] uint flags, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out nint names);

			[PreserveSig]
			int e5N([In] uint flags);

			[PreserveSig]
			int f5R([In] uint flags, [MarshalAs(UnmanagedType.BStr)] out string name, out object value);

			[PreserveSig]
			int V5p();

			[PreserveSig]
			int J52([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags, [In] object value);

			[PreserveSig]
			int f5e([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags, out object value);

			[PreserveSig]
			int n5q([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags);

			[PreserveSig]
			int c5z();
		}

		/// <summary>
		/// A managed lookup that returns an MBw for a string key and exposes a nested KBK through
		/// Properties.
		/// </summary>
		internal interface KBK
		{
			MBw this[string key]
			{
				get;
			}

			KBK Properties
			{
				get;
			}
		}

		/// <summary>
		/// A COM interface bound by GUID and vtable order. Most operations come in pairs: one form
		/// returns its result, enumerator or vBj call result through out parameters, and the other
		/// hands it to an hBE handler. Each form takes an IBX context.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("9556dc99-828c-11cf-a37e-00aa003240c7")]
		internal interface LBl
		{
			[PreserveSig]
			int Rij([In][MarshalAs(UnmanagedType.BStr)] string name, [In] int flags, [In] IBX context, out LBl services, out vBj callResult);

			[PreserveSig]
			int vin([In] hBE handler);

			[PreserveSig]
			int Cir([In] int flags, out hBE handler);

			[PreserveSig]
			int eiP([In][MarshalAs(UnmanagedType.BStr)] string path, [In] int flags, [In] IBX context, out QBG instance, out vBj callResult);

			[PreserveSig]
			int Ui4([In][MarshalAs(UnmanagedType.BStr)] string path, [In] int flags, [In] IBX context, [In] hBE handler);

			[PreserveSig]
			int Dio([In] QBG instance, [In] int flags, [In] IBX context, out vBj callResult);

			[PreserveSig]
			int AiF([In] QBG instance, [In] int flags, [In] IBX context, [In] hBE handler);

			[PreserveSig]
			int HiT([In][MarshalAs(UnmanagedType.BStr)] string name, [In] int flags, [In] IBX context, out vBj callResult);

			[PreserveSig]
			int vi6([In][MarshalAs(UnmanagedType.BStr)] string name, [In] int flags, [In] IBX context, [In] hBE handler);

			[PreserveSig]
			int uiB([In][MarshalAs(UnmanagedType.BStr)] string name, [In] int flags, [In] IBX context, out RBh enumerator);

			[PreserveSig]
			int Aim([In][MarshalAs(UnmanagedType.BStr)] string name, [In] int flags, [In] IBX context, [In] hBE handler);

			[PreserveSig]
			int FiL([In] QBG instance, [In] int flags, [In] IBX context, out vBj callResult);

			[PreserveSig]
			int dix([In] QBG instance, [In] int flags, [In] IBX context, [In] hBE handler);

			[PreserveSig]
			int zib([In][MarshalAs(UnmanagedType.BStr)] string path, [In] int flags, [In] IBX context, out vBj callResult);

			[PreserveSig]
			int ki0([In][MarshalAs(UnmanagedType.BStr)] string path, [In] int flags, [In] IBX context, [In] hBE handler);

			[PreserveSig]
			int eiK([In][MarshalAs(UnmanagedType.BStr)] string name, [In] int flags, [In] IBX context, out RBh enumerator);

			[PreserveSig]
			int kiJ([In][MarshalAs(UnmanagedType.BStr)] string name, [In] int flags, [In] IBX context, [In] hBE handler);

			[PreserveSig]
			int EiC([In][MarshalAs(UnmanagedType.BStr)] string language, [In][MarshalAs(UnmanagedType.BStr)] string query, [In] int flags, [In] IBX context, out RBh enumerator);

			[PreserveSig]
			int hiw([In][MarshalAs(UnmanagedType.BStr)] string language, [In][MarshalAs(UnmanagedType.BStr)] string query, [In] int flags, [In] IBX context, [In] hBE handler);

			[PreserveSig]
			int hiU([In][MarshalAs(UnmanagedType.BStr)] string language, [In][MarshalAs(UnmanagedType.BStr)] string query, [In] int flags, [In] IBX context, out RBh enumerator);

			[PreserveSig]
			int tik([In][MarshalAs(UnmanagedType.BStr)] string language, [In][MarshalAs(UnmanagedType.BStr)] string query, [In] int flags, [In] IBX context, [In] hBE handler);

			[PreserveSig]
			int Jiu([In][MarshalAs(UnmanagedType.BStr)] string path, [In][MarshalAs(UnmanagedType.BStr)] string methodName, [In] int flags, [In] IBX context, [In] QBG inParameters, out QBG outParameters, out vBj callResult);

			[PreserveSig]
			int Jil([In][MarshalAs(UnmanagedType.BStr)] string path, [In][MarshalAs(UnmanagedType.BStr)] string methodName, [In] int flags, [In] IBX context, [In] QBG inParameters, [In] hBE handler);
		}

		/// <summary>
		/// A COM interface bound by GUID and vtable order, so member order must not change. It
		/// covers named values with type and flavor codes, qualifier sets returned as IB2, copying
		/// and deriving objects, and method signatures given as input and output QBG pairs.
		/// </summary>
		[ComImport]
		[Guid("dc12a681-737f-11cf-884d-00aa004b2e24")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface QBG
		{
			[PreserveSig]
			int K5s(out IB2 qualifiers);

			[PreserveSig]
			int W5H([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, out object value, out int type, out int flavor);

			[PreserveSig]
			int K5D([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, [In] object value, [In] int type);

			[PreserveSig]
			int F5G([In][MarshalAs(UnmanagedType.LPWStr)] string name);

			[PreserveSig]
			int n5g([In][MarshalAs(UnmanagedType.LPWStr)] string qualifierName, [In] int flags, [In] ref object qualifierValue, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] names);

			[PreserveSig]
			int e5N([In] int flags);

			[PreserveSig]
			int f5R([In] int flags, [Out][MarshalAs(UnmanagedType.BStr)] string name, out object value, out int type, out int flavor);

			[PreserveSig]
			int V5p();

			[PreserveSig]
			int h5f([In][MarshalAs(UnmanagedType.LPWStr)] string propertyName, out IB2 qualifiers);

			[PreserveSig]
			int Y5a(out QBG copy);

			[PreserveSig]
			int e5V([In] int flags, [MarshalAs(UnmanagedType.BStr)] out string text);

			[PreserveSig]
			int c5Z([In] int flags, out QBG derived);

			[PreserveSig]
			int k5d([In] int flags, out QBG instance);

			[PreserveSig]
			int K5O([In] int flags, [In] QBG other);

			[PreserveSig]
			int B5h([In][MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.BStr)] out string className);

			[PreserveSig]
			int Q5I([In][MarshalAs(UnmanagedType.LPWStr)] string ancestor);

			[PreserveSig]
			int u59([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, out QBG inSignature, out QBG outSignature);

			[PreserveSig]
			int k55([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, [In] QBG inSignature, [In] QBG outSignature);

			[PreserveSig]
			int U5i([In][MarshalAs(UnmanagedType.LPWStr)] string name);

			[PreserveSig]
			int x5v([In] int flags);

			[PreserveSig]
			int H5t([In] int flags, [Out][MarshalAs(UnmanagedType.BStr)] string name, out QBG inSignature, out QBG outSignature);

			[PreserveSig]
			int J57();

			[PreserveSig]
			int s5W([In][MarshalAs(UnmanagedType.LPWStr)] string methodName, out IB2 qualifiers);

			[PreserveSig]
			int b5Q([In][MarshalAs(UnmanagedType.LPWStr)] string methodName, [MarshalAs(UnmanagedType.BStr)] out string className);
		}
	}
}
