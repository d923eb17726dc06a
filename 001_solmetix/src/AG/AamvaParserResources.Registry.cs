namespace AG
{
    /// <summary>
    /// The issuer and code tables the registry and its entries read (AAMVA DL/ID card design
    /// standard: issuer identification numbers, jurisdiction codes, the standard class, endorsement
    /// and restriction codes; ZIP ranges from the USPS three-digit prefixes).
    /// </summary>
    internal static partial class AamvaParserResources
    {
        /// <summary>
        /// IIN, jurisdiction code, name, ZIP min, ZIP max, country; one issuer a line.
        /// </summary>
        internal static readonly string dliin =
            "636000\tVA\tVirginia\t22000\t24699\tUSA\n" +
            "636001\tNY\tNew York\t00501\t14999\tUSA\n" +
            "636002\tMA\tMassachusetts\t01000\t02799\tUSA\n" +
            "636003\tMD\tMaryland\t20600\t21999\tUSA\n" +
            "636004\tNC\tNorth Carolina\t27000\t28999\tUSA\n" +
            "636005\tSC\tSouth Carolina\t29000\t29999\tUSA\n" +
            "636006\tCT\tConnecticut\t06000\t06999\tUSA\n" +
            "636007\tLA\tLouisiana\t70000\t71499\tUSA\n" +
            "636008\tMT\tMontana\t59000\t59999\tUSA\n" +
            "636009\tNM\tNew Mexico\t87000\t88499\tUSA\n" +
            "636010\tFL\tFlorida\t32000\t34999\tUSA\n" +
            "636011\tDE\tDelaware\t19700\t19999\tUSA\n" +
            "636012\tON\tOntario\t\t\tCAN\n" +
            "636013\tNS\tNova Scotia\t\t\tCAN\n" +
            "636014\tCA\tCalifornia\t90000\t96199\tUSA\n" +
            "636015\tTX\tTexas\t75000\t79999\tUSA\n" +
            "636016\tNF\tNewfoundland and Labrador\t\t\tCAN\n" +
            "636017\tNB\tNew Brunswick\t\t\tCAN\n" +
            "636018\tIA\tIowa\t50000\t52899\tUSA\n" +
            "636019\tGU\tGuam\t96910\t96932\tUSA\n" +
            "636020\tCO\tColorado\t80000\t81699\tUSA\n" +
            "636021\tAR\tArkansas\t71600\t72999\tUSA\n" +
            "636022\tKS\tKansas\t66000\t67999\tUSA\n" +
            "636023\tOH\tOhio\t43000\t45999\tUSA\n" +
            "636024\tVT\tVermont\t05000\t05999\tUSA\n" +
            "636025\tPA\tPennsylvania\t15000\t19699\tUSA\n" +
            "636026\tAZ\tArizona\t85000\t86599\tUSA\n" +
            "636028\tBC\tBritish Columbia\t\t\tCAN\n" +
            "636029\tOR\tOregon\t97000\t97999\tUSA\n" +
            "636030\tMO\tMissouri\t63000\t65899\tUSA\n" +
            "636031\tWI\tWisconsin\t53000\t54999\tUSA\n" +
            "636032\tMI\tMichigan\t48000\t49999\tUSA\n" +
            "636033\tAL\tAlabama\t35000\t36999\tUSA\n" +
            "636034\tND\tNorth Dakota\t58000\t58899\tUSA\n" +
            "636035\tIL\tIllinois\t60000\t62999\tUSA\n" +
            "636036\tNJ\tNew Jersey\t07000\t08999\tUSA\n" +
            "636037\tIN\tIndiana\t46000\t47999\tUSA\n" +
            "636038\tMN\tMinnesota\t55000\t56799\tUSA\n" +
            "636039\tNH\tNew Hampshire\t03000\t03899\tUSA\n" +
            "636040\tUT\tUtah\t84000\t84799\tUSA\n" +
            "636041\tME\tMaine\t03900\t04999\tUSA\n" +
            "636042\tSD\tSouth Dakota\t57000\t57799\tUSA\n" +
            "636043\tDC\tDistrict of Columbia\t20000\t20599\tUSA\n" +
            "636044\tSK\tSaskatchewan\t\t\tCAN\n" +
            "636045\tWA\tWashington\t98000\t99499\tUSA\n" +
            "636046\tKY\tKentucky\t40000\t42799\tUSA\n" +
            "636047\tHI\tHawaii\t96700\t96899\tUSA\n" +
            "636048\tMB\tManitoba\t\t\tCAN\n" +
            "636049\tNV\tNevada\t88900\t89899\tUSA\n" +
            "636050\tID\tIdaho\t83200\t83999\tUSA\n" +
            "636051\tMS\tMississippi\t38600\t39799\tUSA\n" +
            "636052\tRI\tRhode Island\t02800\t02999\tUSA\n" +
            "636053\tTN\tTennessee\t37000\t38599\tUSA\n" +
            "636054\tNE\tNebraska\t68000\t69399\tUSA\n" +
            "636055\tGA\tGeorgia\t30000\t31999\tUSA\n" +
            "636058\tOK\tOklahoma\t73000\t74999\tUSA\n" +
            "636059\tAK\tAlaska\t99500\t99999\tUSA\n" +
            "636060\tWY\tWyoming\t82000\t83199\tUSA\n" +
            "636061\tWV\tWest Virginia\t24700\t26899\tUSA\n" +
            "636062\tVI\tUS Virgin Islands\t00800\t00899\tUSA\n" +
            "604426\tPE\tPrince Edward Island\t\t\tCAN\n" +
            "604427\tAS\tAmerican Samoa\t96799\t96799\tUSA\n" +
            "604428\tQC\tQuebec\t\t\tCAN\n" +
            "604429\tYT\tYukon\t\t\tCAN\n" +
            "604430\tMP\tNorthern Mariana Islands\t96950\t96952\tUSA\n" +
            "604431\tPR\tPuerto Rico\t00600\t00999\tUSA\n" +
            "604432\tAB\tAlberta\t\t\tCAN\n" +
            "604433\tNU\tNunavut\t\t\tCAN\n" +
            "604434\tNT\tNorthwest Territories\t\t\tCAN\n";

        /// <summary>
        /// Heights are "NNN in" or "NNN cm" (6 characters) for every issuer, the loader's default.
        /// </summary>
        internal static readonly string HeightValueLength = "";

        /// <summary>
        /// "year\tversions" lines per issuer; there are none, so no issuer lists versions by year.
        /// </summary>
        internal static string GetValidAAMVAVersionsForState(string prefix)
        {
            return "";
        }

        internal static string GetClassificationCodeForState(string prefix)
        {
            return "A\nB\nC\nD\nM";
        }

        internal static string GetVehicleClassCodeForState(string prefix)
        {
            return "A\nB\nC\nD\nM";
        }

        internal static string GetEndorsementsCodeForState(string prefix)
        {
            return "H\nN\nP\nS\nT\nX";
        }

        internal static string GetRestrictionCodeForState(string prefix)
        {
            return "B\nC\nD\nE\nF\nG\nH\nI\nJ\nK\nL\nM\nN\nO\nV\nW";
        }
    }
}
