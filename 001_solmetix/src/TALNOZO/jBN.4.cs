/*
 * Derives machine-bound identifier codes for a license provider, and supplies file, signature and
 * hardware-lookup helpers. Y3i picks a hardware string through a fallback chain. It appends a
 * fixed suffix, may prefix UxA, encrypts the text with b3E, and reformats part of the result into
 * a separated code held in Pw1. T3u applies the same encrypt-and-format steps to a fixed string
 * and stores machine-bound results in uw2. Most lookups cache their result in a static flag/value
 * pair, so their queries run once. Uxj also fills xwn with short hashes of adapter addresses,
 * which CxD tests against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace TALNOZO
{
	internal partial class jBN : LicenseProvider
	{
		/// <summary>
		/// Encrypts the UTF-16 bytes of plainText in CBC mode with the algorithm from oBd.YBA.MbI()
		/// and returns the ciphertext as Base64.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string b3E(string plainText)
		{
			// Placeholder key material; supply the real values.
			byte[] array = new byte[32];
			byte[] array3 = new byte[16];
			byte[] key = array;
			byte[] iV = array3;
			SymmetricAlgorithm symmetricAlgorithm = oBd.YBA.MbI();
			symmetricAlgorithm.Mode = CipherMode.CBC;
			ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iV);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			byte[] bytes = Encoding.Unicode.GetBytes(plainText);
			cryptoStream.Write(bytes, 0, bytes.Length);
			// FlushFinalBlock writes the final padded block; without it the MemoryStream would
			// lack the last block of ciphertext.
			cryptoStream.FlushFinalBlock();
			byte[] array5 = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return Convert.ToBase64String(array5);
		}

		/// <summary>
		/// Builds a formatted code from a fixed string, optionally prefixed with UxA. When
		/// includeMachine is true, it first calls Y3i only to refresh Pw1, whose value is not used
		/// here.
		/// </summary>
		internal static string T3u(bool includeMachine)
		{
			if (includeMachine)
			{
				Y3i();
			}
			string text = oBd.YBA.lby(47984);
			if (includeMachine && UxA.Length > 0)
			{
				text = UxA + text;
			}
			text = b3E(text);
			// Only the first 16 bytes of the UTF-16 Base64 text are formatted, which covers its
			// first 8 characters. Base64 characters are ASCII, so every odd-indexed byte is zero.
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			text = "";
			for (int i = 0; i < 16; i++)
			{
				text += bytes[i].ToString(oBd.YBA.lby(47946));
			}
			text = oBd.YBA.lby(48068) + text + oBd.YBA.lby(48074);
			// Each insert shifts later characters, so positions 9, 14, 19 and 24 refer to the
			// already lengthened string. With a one-character separator, they fall every five
			// characters.
			text = text.Insert(9, oBd.YBA.lby(6996));
			text = text.Insert(14, oBd.YBA.lby(6996));
			text = text.Insert(19, oBd.YBA.lby(6996));
			text = text.Insert(24, oBd.YBA.lby(6996));
			// Only machine-bound codes are remembered in uw2; the fixed-string code is just
			// returned.
			if (includeMachine)
			{
				uw2 = text;
			}
			return text;
		}

		internal static string Y3i()
		{
			Pw1 = "";
			// A preset exz of at least 29 characters overrides the hardware lookups; null or
			// shorter values fall through to them.
			if (exz != null && exz.Length >= 29)
			{
				Pw1 = exz;
			}
			else
			{
				// Rxh and yxM are tried only when the previous lookup throws. An empty result from
				// gx2, which catches its own errors, is used as is.
				try
				{
					Pw1 = gx2();
				}
				catch
				{
					try
					{
						Pw1 = Rxh();
					}
					catch
					{
						try
						{
							Pw1 = yxM();
						}
						catch
						{
							Pw1 = "";
						}
					}
				}
			}
			Pw1 += oBd.YBA.lby(48080);
			// Unlike T3u, the UxA prefix is applied whenever UxA is non-empty, with no flag
			// controlling it.
			if (UxA.Length > 0)
			{
				Pw1 = UxA + Pw1;
			}
			Pw1 = b3E(Pw1);
			byte[] bytes = Encoding.Unicode.GetBytes(Pw1);
			Pw1 = "";
			for (int i = 0; i < 16; i++)
			{
				Pw1 += bytes[i].ToString(oBd.YBA.lby(47946));
			}
			Pw1 = oBd.YBA.lby(48068) + Pw1 + oBd.YBA.lby(48074);
			Pw1 = Pw1.Insert(9, oBd.YBA.lby(6996));
			Pw1 = Pw1.Insert(14, oBd.YBA.lby(6996));
			Pw1 = Pw1.Insert(19, oBd.YBA.lby(6996));
			Pw1 = Pw1.Insert(24, oBd.YBA.lby(6996));
			return Pw1;
		}

		/// <summary>
		/// Returns 0 on any exception. Otherwise it returns zx4's result: the byte count written,
		/// or 33 when the write call reports failure.
		/// </summary>
		internal static uint F3V(string folder, string fileName, string content)
		{
			try
			{
				return zx4(content, folder, fileName);
			}
			catch
			{
				return 0u;
			}
		}

		/// <summary>
		/// Any exception yields "", including Ix5's own throw when the open call returns
		/// uint.MaxValue.
		/// </summary>
		internal static string c3K(string folder, string fileName)
		{
			try
			{
				return Ix5(folder, fileName);
			}
			catch
			{
				return "";
			}
		}

		internal static teT A3B(string xml, int keySize)
		{
			teT provider = new teT(keySize);
			provider.FromXmlString(xml);
			return provider;
		}

		internal static bool C3v(teT key, byte[] data, byte[] signature)
		{
			return key.tHr(data, signature);
		}

		/// <summary>
		/// Loops because Read may return fewer bytes than requested. Each pass advances the offset
		/// and reduces the remaining count until the whole file length has been read.
		/// </summary>
		internal static byte[] Y3z(string path)
		{
			byte[] array;
			using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				int num = 0;
				int num2 = (int)fileStream.Length;
				array = new byte[num2];
				while (num2 > 0)
				{
					int num3 = fileStream.Read(array, num, num2);
					num += num3;
					num2 -= num3;
				}
			}
			return array;
		}

		/// <summary>
		/// FileMode.Create replaces any existing file; FileShare.Read lets other readers open it
		/// during the write.
		/// </summary>
		public static void sx7(string path, byte[] data)
		{
			using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				fileStream.Write(data, 0, data.Length);
			}
		}

		/// <summary>
		/// Joins folder and fileName with a separator and opens the path through dxQ, where
		/// uint.MaxValue means failure. The buffer is sized from wx9, filled by Vxk and decoded
		/// whole as ASCII. The handle is closed before decoding.
		/// </summary>
		private static string Ix5(string folder, string fileName)
		{
			uint num = dxQ(folder + oBd.YBA.lby(48164) + fileName, Jwj, 1u, IntPtr.Zero, 3u, 0u, IntPtr.Zero);
			if (num != uint.MaxValue)
			{
				uint num2 = wx9(num, IntPtr.Zero);
				byte[] array = new byte[num2];
				uint lpNumberOfBytesRead = 0u;
				Vxk(num, array, num2, ref lpNumberOfBytesRead, IntPtr.Zero);
				IxZ(num);
				return Encoding.ASCII.GetString(array, 0, array.Length);
			}
			throw new Exception(folder);
		}

		/// <summary>
		/// Encoding.ASCII turns non-ASCII characters into '?'. The handle is closed before the
		/// write result is checked, so it is closed on both outcomes.
		/// </summary>
		private static uint zx4(string content, string folder, string fileName)
		{
			uint lpNumberOfBytesWritten = 0u;
			byte[] bytes = Encoding.ASCII.GetBytes(content);
			uint num = dxQ(folder + oBd.YBA.lby(48164) + fileName, fwD, 2u, IntPtr.Zero, 2u, 0u, IntPtr.Zero);
			bool num2 = hxJ(num, bytes, (uint)bytes.Length, ref lpNumberOfBytesWritten, IntPtr.Zero);
			IxZ(num);
			if (!num2)
			{
				return 33u;
			}
			return lpNumberOfBytesWritten;
		}

		/// <summary>
		/// Takes the first non-empty value of one property from the query results and caches it in
		/// Swc. Rwl is set after the try, so a failed query is not retried.
		/// </summary>
		private static string yxM()
		{
			if (!Rwl)
			{
				try
				{
					string text = string.Empty;
					_ = string.Empty;
					foreach (KBK item in new kB7(oBd.YBA.lby(48170), oBd.YBA.lby(48204)).rSM())
					{
						if (!(text == string.Empty))
						{
							continue;
						}
						try
						{
							text = ((item[oBd.YBA.lby(48204)] != null) ? item[oBd.YBA.lby(48204)].ToString() : "");
							if (text.Length == 0)
							{
								text = string.Empty;
								continue;
							}
							break;
						}
						catch
						{
						}
					}
					Swc = text;
				}
				catch
				{
				}
				Rwl = true;
			}
			if (Swc == string.Empty)
			{
				Swc = "";
			}
			return Swc;
		}

		/// <summary>
		/// EwT is set before the query, so even a throwing query runs once. Three properties from
		/// the same results are concatenated, and any that cannot be read add "".
		/// </summary>
		private static string gx2()
		{
			if (!EwT)
			{
				EwT = true;
				try
				{
					iBf results = zxg(oBd.YBA.lby(48230));
					Pwy = qxU(results, oBd.YBA.lby(48264)) + qxU(results, oBd.YBA.lby(48282)) + qxU(results, oBd.YBA.lby(48310));
				}
				catch
				{
				}
				if (Pwy == string.Empty)
				{
					Pwy = "";
				}
			}
			return Pwy;
		}

		/// <summary>
		/// Prefers axC's result. When that is empty, it takes the first item whose lower-cased
		/// property matches a fixed value, upper-cases another property and removes separators from
		/// it. The result is cached in AwC.
		/// </summary>
		private static string tx1()
		{
			if (!rwt)
			{
				try
				{
					string text = axC();
					if (text.Length == 0)
					{
						text = string.Empty;
						kB7 searcher = new kB7(oBd.YBA.lby(48338));
						iBf results = searcher.rSM();
						foreach (KBK item in results)
						{
							if (!(text == string.Empty))
							{
								break;
							}
							try
							{
								if (item[oBd.YBA.lby(48408)] != null && item[oBd.YBA.lby(48408)].ToString().ToLower() == oBd.YBA.lby(48430) && item[oBd.YBA.lby(48442)] != null && item[oBd.YBA.lby(48442)].ToString().Length > 0)
								{
									text = item[oBd.YBA.lby(48442)].ToString().ToUpper();
									text = text.Replace(oBd.YBA.lby(48164), "");
								}
							}
							catch
							{
							}
						}
					}
					AwC = text;
				}
				catch
				{
				}
				rwt = true;
			}
			if (AwC == string.Empty)
			{
				AwC = "";
			}
			return AwC;
		}

		/// <summary>
		/// xwn is filled by Uxj, so this only finds codes after Uxj has run.
		/// </summary>
		internal static bool CxD(string code)
		{
			if (xwn.Contains(code))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Picks the address of the listed adapter with the lowest IPv4 interface index. It falls
		/// back to tx1 when no adapter matches or an outer step throws, and caches the result in
		/// MwG.
		/// </summary>
		private static string Uxj()
		{
			if (!wwF)
			{
				try
				{
					List<string> list = new List<string>();
					kB7 searcher = new kB7(oBd.YBA.lby(48466), oBd.YBA.lby(48510), oBd.YBA.lby(48558));
					iBf results = searcher.rSM();
					foreach (KBK item in results)
					{
						if (item[oBd.YBA.lby(48674)] != null && item[oBd.YBA.lby(48674)].ToString().Contains(oBd.YBA.lby(48700)) && item[oBd.YBA.lby(48712)] != null)
						{
							string text = item[oBd.YBA.lby(48712)].ToString().Replace(oBd.YBA.lby(48164), "");
							list.Add(text);
						}
					}
					string text2 = "";
					// Starting at int.MaxValue means the first matching adapter with IPv4
					// properties always becomes the initial choice.
					int num = 2147483647;
					string text4 = "";
					NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
					foreach (NetworkInterface networkInterface in allNetworkInterfaces)
					{
						if ((networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT) && networkInterface.Supports(NetworkInterfaceComponent.IPv4))
						{
							string text5 = networkInterface.GetPhysicalAddress().ToString();
							try
							{
								if (text5 != null && text5.Length > 0)
								{
									text4 = "";
									if (text5.Length > 0)
									{
										// Inserts the separator between hex pairs; with separator
										// S, 001122334455 gives six pairs, 00S11S22S33S44S55.
										for (int j = 0; j < text5.Length / 2; j++)
										{
											if (j > 0)
											{
												text4 += oBd.YBA.lby(6996);
											}
											text4 += text5.Substring(j * 2, 2);
										}
										byte[] bytes = oBd.YBA.Mbh(Encoding.Unicode.GetBytes(text4));
										string text6 = bytes[3].ToString(oBd.YBA.lby(47946));
										text6 += bytes[11].ToString(oBd.YBA.lby(47946));
										// Adding a duplicate key throws, but the inner catch
										// absorbs it, so that adapter still takes part in the
										// index selection below.
										xwn.Add(text6, text6);
									}
								}
							}
							catch
							{
							}
							if (list.Contains(text5))
							{
								IPv4InterfaceProperties iPv4Properties = networkInterface.GetIPProperties().GetIPv4Properties();
								if (iPv4Properties != null && iPv4Properties.Index < num)
								{
									num = iPv4Properties.Index;
									text2 = text5;
								}
							}
						}
					}
					text4 = "";
					if (text2.Length > 0)
					{
						for (int k = 0; k < text2.Length / 2; k++)
						{
							if (k > 0)
							{
								text4 += oBd.YBA.lby(6996);
							}
							text4 += text2.Substring(k * 2, 2);
						}
						MwG = text4;
					}
					else
					{
						MwG = tx1();
					}
				}
				catch
				{
					MwG = tx1();
				}
				wwF = true;
				if (MwG == string.Empty)
				{
					MwG = "";
				}
			}
			return MwG;
		}

		/// <summary>
		/// Returns the first item's property that can be read as text. Items whose read throws,
		/// such as a null value, are skipped, and a failing query gives "".
		/// </summary>
		internal static string kxR(string query, string property)
		{
			string text = "";
			try
			{
				kB7 searcher = new kB7(query);
				iBf results = searcher.rSM();
				foreach (KBK item in results)
				{
					if (!(text == ""))
					{
						continue;
					}
					try
					{
						text = item[property].ToString();
						break;
					}
					catch
					{
						text = "";
						continue;
					}
				}
			}
			catch
			{
				text = "";
			}
			return text;
		}

		/// <summary>
		/// Behaves like kxR but over results the caller already fetched, so gx2 and Sx0 can read
		/// several properties from one query.
		/// </summary>
		internal static string qxU(iBf results, string property)
		{
			string text = "";
			try
			{
				foreach (KBK item in results)
				{
					if (!(text == ""))
					{
						continue;
					}
					try
					{
						text = item[property].ToString();
						break;
					}
					catch
					{
						text = "";
						continue;
					}
				}
			}
			catch
			{
				text = "";
			}
			return text;
		}

		/// <summary>
		/// Has no catch; callers such as gx2 and Sx0 handle query failures.
		/// </summary>
		internal static iBf zxg(string query)
		{
			kB7 searcher = new kB7(query);
			return searcher.rSM();
		}

		/// <summary>
		/// Concatenates four properties from one query and caches the result in DwY. Iwd is set
		/// first, so a throwing query is not retried.
		/// </summary>
		private static string Sx0()
		{
			if (!Iwd)
			{
				try
				{
					Iwd = true;
					iBf results = zxg(oBd.YBA.lby(48736));
					DwY = qxU(results, oBd.YBA.lby(48282)) + qxU(results, oBd.YBA.lby(48760)) + qxU(results, oBd.YBA.lby(48798)) + qxU(results, oBd.YBA.lby(48824));
				}
				catch
				{
					DwY = "";
				}
			}
			return DwY;
		}

		private static string dxI()
		{
			if (!mw6)
			{
				try
				{
					mw6 = true;
					lwr = kxR(oBd.YBA.lby(48842), oBd.YBA.lby(48310));
				}
				catch
				{
					lwr = "";
				}
			}
			return lwr;
		}

		/// <summary>
		/// Collects identifiers from items whose status property is neither of two excluded values.
		/// For each identifier, it finds the linked item in a second query and returns its trimmed
		/// property. An empty value, or one starting with character code 31, ends the search for
		/// that identifier. lw3 is set before querying, so later calls return the cached Bwb.
		/// </summary>
		private static string Rxh()
		{
			if (lw3)
			{
				return Bwb;
			}
			lw3 = true;
			Bwb = "";
			try
			{
				ArrayList arrayList = new ArrayList();
				kB7 searcher = new kB7(oBd.YBA.lby(48888));
				iBf results = searcher.rSM();
				foreach (KBK item in results)
				{
					if (item[oBd.YBA.lby(48950)] != null && item[oBd.YBA.lby(48970)] != null && item[oBd.YBA.lby(48970)].ToString() != oBd.YBA.lby(49000) && item[oBd.YBA.lby(48970)].ToString() != oBd.YBA.lby(49010))
					{
						arrayList.Add(item[oBd.YBA.lby(48950)].ToString());
					}
				}
				kB7 searcher2 = new kB7(oBd.YBA.lby(49022));
				iBf results2 = searcher2.rSM();
				foreach (string item2 in arrayList)
				{
					foreach (KBK item3 in results2)
					{
						if (item3[oBd.YBA.lby(49092)] != null && item3[oBd.YBA.lby(49092)].ToString() == item2 && item3[oBd.YBA.lby(48310)] != null)
						{
							object obj = item3[oBd.YBA.lby(48310)];
							if (obj == null || obj.ToString() == string.Empty || obj.ToString()[0] == Convert.ToChar(31))
							{
								break;
							}
							Bwb = obj.ToString().Trim();
							return Bwb;
						}
					}
				}
			}
			catch
			{
				Bwb = "";
			}
			return "";
		}

		/// <summary>
		/// Returns true exactly when nwx already contains code.
		/// </summary>
		internal static bool lxc(string code)
		{
			if (nwx.Contains(code))
			{
				return true;
			}
			return false;
		}
	}
}
