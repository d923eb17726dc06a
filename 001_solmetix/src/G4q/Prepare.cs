using O8Ue8bCrfgDMebx1pA = TALNOZO.jBN;

namespace G4q
{
    internal class J4Q
    {
        /// <summary>
        /// The flags are forwarded as (a, c, d, b, e, f), so b and c swap places. Keep this order.
        /// </summary>
        public static string MdT(bool a, bool b, bool c, bool d, bool e, bool f)
        {
            lock (O8Ue8bCrfgDMebx1pA.dx6)
            {
                O8Ue8bCrfgDMebx1pA.p3G(false);
                return O8Ue8bCrfgDMebx1pA.Y3X(a, c, d, b, e, f);
            }
        }

        /// <summary>
        /// The out values are not in call order: b gets c1, c gets c4, d gets c2, e gets c3, f gets
        /// c5 and g gets c6.
        /// </summary>
        public static void Cdp(string a, out bool b, out bool c, out bool d, out bool e, out bool f, out bool g)
        {
            // All six flags are always true. Only the string a varies between calls.
            var hMa = new O8Ue8bCrfgDMebx1pA.CBc
            {
                TmZ = true,
                Mm5 = true,
                tmJ = true,
                Wmj = true,
                pm4 = true,
                XmM = true,
                gmh = a
            };
            bool c1 = false;
            bool c2 = false;
            bool c3 = false;
            bool c4 = false;
            bool c5 = false;
            bool c6 = false;
            O8Ue8bCrfgDMebx1pA.M3n(0, hMa, ref c1, ref c2, ref c3, ref c4, ref c5, ref c6);
            b = c1;
            c = c4;
            d = c2;
            e = c3;
            f = c5;
            g = c6;
        }
    }
}

namespace eoa
{
    internal class BoJ
    {
        /// <summary>
        /// This shared field is reset and read back under the Rxr lock, so concurrent YMC or
        /// jMF calls do not mix values.
        /// </summary>
        internal static string VMB = "";

        /// <summary>
        /// This always returns false after showing the message.
        /// </summary>
        public static bool RMA()
        {
            O8Ue8bCrfgDMebx1pA.ShowMessage("1");
            return false;
        }

        public static bool BMZ()
        {
            O8Ue8bCrfgDMebx1pA.ShowMessage("2");
            return false;
        }

        public static string YMC()
        {
            lock (O8Ue8bCrfgDMebx1pA.Rxr)
            {
                VMB = "";
                new O8Ue8bCrfgDMebx1pA().J3o(null, typeof (BoJ), null, true, false, true, false, "", "", null, false, false, false);
                ne8.Reb.mpZ().Oef(LeN.XeU.VCL);
                ne8.Reb.mpZ().xeq(LeN.XeU.VCL);
                ne8.Reb.mpZ().EeN(LeN.XeU.VCL);
                return VMB;
            }
        }

        /// <summary>
        /// Unlike MdT, this method forwards the flags in their declared order.
        /// </summary>
        public static string jMF(bool a, bool b, bool c, bool d, bool e, bool f)
        {
            lock (O8Ue8bCrfgDMebx1pA.Rxr)
            {
                VMB = "";
                new O8Ue8bCrfgDMebx1pA().J3o(null, typeof (BoJ), null, true, false, true, false,
                    O8Ue8bCrfgDMebx1pA.Y3X(a, b, c, d, e, f), "", null, false, false, false);
                ne8.Reb.mpZ().Oef(LeN.XeU.VCL);
                ne8.Reb.mpZ().xeq(LeN.XeU.VCL);
                ne8.Reb.mpZ().EeN(LeN.XeU.VCL);
                return VMB;
            }
        }

        public static bool WMr(string a)
        {
            lock (O8Ue8bCrfgDMebx1pA.Rxr)
            {
                var vtK = new O8Ue8bCrfgDMebx1pA().J3o(null, typeof (BoJ), null, true, false, false, true, a, "", null,
                    false, false, false);
                // The three status calls run only when J3o returns non-null. That is the only
                // case that returns true.
                if (vtK != null)
                {
                    ne8.Reb.mpZ().Oef(LeN.XeU.mgY);
                    ne8.Reb.mpZ().xeq(LeN.XeU.mgY);
                    ne8.Reb.mpZ().EeN(LeN.XeU.mgY);
                    return true;
                }

                return false;
            }
        }
    }
}

namespace QoY
{
	internal class YoO
	{
		public static byte[] pMs(string a, byte[] b)
		{
			// A new instance is built from a on every call, so no state is shared between calls.
			var grQ = new O8Ue8bCrfgDMebx1pA.HttpLicenseChannel(a);
			return grQ.Send(b);
		}
	}
}
