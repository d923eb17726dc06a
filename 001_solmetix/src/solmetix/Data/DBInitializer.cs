/*
 * Loads lookup tables stored as tab-separated text into public static lists, and resolves
 * jurisdictions by IIN. InitializeDatabase parses the jurisdiction rows first. It then fills the
 * AAMVA versions and barcode parameters, calls mt7.Ytw.xUr, and fills the impacting and US-state
 * document type lists, in that order. Each step has its own oBd.YBA.Ubc gate. Rows are split on
 * the two separator strings from oBd.YBA.lby and then on tabs. CheckJurisdiction reads and grows
 * the same Jurisdictions list, and every caller shares this static state.
 */
using AG;
using kWk;
using System;
using System.Collections.Generic;
using solmetix.DocumentTypes;
using solmetix.Models;
using AAMVAVersion = AG.AAMVAVersion;

namespace solmetix.Data
{
    //-> DBInitializer
    [System.ComponentModel.LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    static class DBInitializer
    {
        /// <summary>
        /// Index of the last jurisdiction found or added by CheckJurisdiction; because it is
        /// static, every caller shares it.
        /// </summary>
        private static int position = -1;
        /// <summary>
        /// Filled by InitializeDatabase and extended by CheckJurisdiction. No list is cleared here,
        /// so a second InitializeDatabase call appends every row again.
        /// </summary>
        public static List<WW1> Jurisdictions = new List<WW1>();
        public static List<AAMVAVersion> AAMVAVersions = new List<AAMVAVersion>();
        public static List<BarcodeParameters> BarcodeParameters = new List<BarcodeParameters>();
        public static List<DocumentTypeImpacting> DocumentTypesImpacting = new List<DocumentTypeImpacting>();
        public static List<DocumentTypeUSStates> DocumentTypesByIINUSStates = new List<DocumentTypeUSStates>();

        /// <summary>
        /// Runs once before the class is first used: it validates the license through
        /// LicenseManager against the provider named in the attribute, then calls
        /// EBU.TBZ.SLV0fFIsptsZtjvFft17.
        /// </summary>
        static DBInitializer()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(DBInitializer));
            EBU.TBZ.SLV0fFIsptsZtjvFft17();
        }

        /// <summary>
        /// Returns the index in Jurisdictions of the entry whose A4W() equals iIN, appending a new
        /// WW1 set up with L4P(iIN) when none matches. Example: with 3 entries and no match, a
        /// fourth entry is added and 3 is returned.
        /// </summary>
        public static int CheckJurisdiction(string iIN)
        {
            
            position = -1;
            
            position = Jurisdictions.FindIndex(l => l.A4W() == iIN);

            // FindIndex returns -1 on no match, so any negative value means the IIN is new.
            if (position < 0)
            {
                WW1 jurisdiction = new WW1();
                jurisdiction.L4P(iIN);
                Jurisdictions.Add(jurisdiction);
                position = Jurisdictions.Count - 1;
            }

            return position;
        }

        public static void InitializeDatabase()
        {
            if (oBd.YBA.Ubc(220))
            {
                string jurisdictions = cpL.lpT.ohh();

                // Splitting on either separator with RemoveEmptyEntries skips blank lines between
                // rows.
                foreach (string tmp in jurisdictions.Split(new string[] { oBd.YBA.lby(3588), oBd.YBA.lby(3596) }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!String.IsNullOrEmpty(tmp))
                    {
                        // Fields are IIN, the value passed to L4P, name, then optional values for
                        // c4L, m4f and country; missing optional fields become empty strings.
                        string[] values = tmp.Trim().Split('\t');

                        // The try sits inside the loop, so a bad row is skipped and loading goes
                        // on. A row with fewer than three fields throws before Add and leaves no
                        // entry. A throw from S4n through M46 comes after Add, so that entry stays
                        // in the list.
                        try
                        {
                            WW1 jurisdiction = new WW1() { IIN = values[0] };
                            jurisdiction.L4P(values[1]);
                            jurisdiction.Name = values[2];
                            jurisdiction.c4L(values.Length >= 4 ? values[3] : string.Empty);
                            jurisdiction.m4f(values.Length >= 5 ? values[4] : string.Empty);
                            jurisdiction.Country = values.Length >= 6 ? values[5] : string.Empty;
                            Jurisdictions.Add(jurisdiction);
                            // These five calls run on the entry just added, in this order, after
                            // all its fields are set.
                            Jurisdictions[Jurisdictions.Count - 1].S4n();
                            Jurisdictions[Jurisdictions.Count - 1].t4r();
                            Jurisdictions[Jurisdictions.Count - 1].M4Y();
                            Jurisdictions[Jurisdictions.Count - 1].H4d();
                            Jurisdictions[Jurisdictions.Count - 1].M46();
                        }
                        catch (Exception) { }
                    }
                }

                // The other tables load only after jurisdictions, in this order; each loader has
                // its own Ubc gate and swallows its own errors.
                DBInitializerAAMVAVersions();
                DBInitializerBarcodeParameters();
                mt7.Ytw.xUr();
                DBInitializerDocumentTypesImpacting();
                DBInitializerDocumentTypesByIINUSStates();
            }
        }

        /// <summary>
        /// Reads rows of version and year of issue. Rows with fewer than two fields or a
        /// non-integer year are skipped, and extra fields are ignored. Example: "8\t2016" adds
        /// Version "8" with YearOfIssue 2016.
        /// </summary>
        private static void DBInitializerAAMVAVersions()
        {
            if (oBd.YBA.Ubc(224))
            {
                try
                {
                    string[] versions = cpL.lpT.jIp().Split(new string[] { oBd.YBA.lby(3588), oBd.YBA.lby(3596) }, StringSplitOptions.RemoveEmptyEntries);

                    string Version = "";
                    int YearOfIssue = 0;

                    foreach (string version in versions)
                    {
                        string[] tmp = version.Split('\t');

                        if (tmp.Length >= 2)
                        {
                            Version = tmp[0];
                            if (int.TryParse(tmp[1], out YearOfIssue))
                            {
                                AAMVAVersions.Add(new AAMVAVersion() { Version = Version, YearOfIssue = YearOfIssue });
                            }
                        }

                    }

                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Parsing runs only when Ubc(228) is false.
        /// </summary>
        private static void DBInitializerBarcodeParameters()
        {
            if (oBd.YBA.Ubc(228))
            {
            }
            else
            {
                try
                {
                    string[] barcodeParameters = cpL.lpT.BarcodeParameters.Split(new string[] { oBd.YBA.lby(3588), oBd.YBA.lby(3596) }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string barcodeParameter in barcodeParameters)
                    {
                        string[] tmp = barcodeParameter.Split('\t');

                        // Rows need at least four fields: series, size, rows, columns. A
                        // non-integer number field becomes 0 and the row is kept; for example
                        // "X\t10\tab\t5" gives Size 10, Rows 0, Columns 5.
                        if (tmp.Length >= 4)
                        {
                            int Size;
                            if (!int.TryParse(tmp[1], out Size))
                            {
                                Size = 0;
                            }

                            int Rows;
                            if (!int.TryParse(tmp[2], out Rows))
                            {
                                Rows = 0;
                            }

                            int Columns;
                            if (!int.TryParse(tmp[3], out Columns))
                            {
                                Columns = 0;
                            }

                            BarcodeParameters.Add(new BarcodeParameters() { Serie = tmp[0], Size = Size, Rows = Rows, Columns = Columns });
                        }
                    }

                }
                catch { }
            }
        }

        /// <summary>
        /// Parsing runs only when Ubc(232) is false.
        /// </summary>
        private static void DBInitializerDocumentTypesImpacting()
        {
            if (oBd.YBA.Ubc(232))
            {
            }
            else
            {
                try
                {
                    string[] documentTypesImpacting = cpL.lpT.wc5().Split(new string[] { oBd.YBA.lby(3588), oBd.YBA.lby(3596) }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string documentTypeImpacting in documentTypesImpacting)
                    {
                        string[] tmp = documentTypeImpacting.Split('\t');

                        // Only rows with exactly four fields are used. int.Parse throws on a
                        // non-integer start or length. Because the try wraps the whole loop, that
                        // throw stops the remaining rows, while rows already added stay.
                        if (tmp.Length == 4)
                        {
                            DocumentTypesImpacting.Add(new DocumentTypeImpacting()
                            {
                                IIN = tmp[0],
                                DocumentType = tmp[1],
                                StartIndex = int.Parse(tmp[2]),
                                SubstringLength = int.Parse(tmp[3])
                            });
                        }
                    }

                }
                catch { }
            }
        }

        /// <summary>
        /// Loads rows of IIN, document type and substring length when Ubc(236) is true; rows with
        /// at least three fields are used and extra fields are ignored.
        /// </summary>
        private static void DBInitializerDocumentTypesByIINUSStates()
        {
            if (oBd.YBA.Ubc(236))
            {
                try
                {
                    string[] DocumentTypesByIINUSStates = cpL.lpT.ocM().Split(new string[] { oBd.YBA.lby(3588), oBd.YBA.lby(3596) }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string DocumentTypeByIINUSStates in DocumentTypesByIINUSStates)
                    {
                        string[] tmp = DocumentTypeByIINUSStates.Split(new char[] { '\t' });

                        if (tmp.Length >= 3)
                        {
                            // The class name is needed because the local array shadows the static
                            // list of the same name. A failing int.Parse ends the loop for all
                            // later rows.
                            DBInitializer.DocumentTypesByIINUSStates.Add(new DocumentTypeUSStates()
                            {
                                IIN = tmp[0],
                                DocumentType = tmp[1],
                                SubstringLength = int.Parse(tmp[2])
                            });
                        }
                    }

                }
                catch { }
            }
        }
    }
}
