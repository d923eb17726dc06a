/*
 * Holds one subfile entry as public mutable fields: a type string, a length, an offset, body text,
 * two side flags and an index. Its static constructor calls LicenseManager on first use of the
 * type, so a failed check surfaces as TypeInitializationException.
 */
using System.ComponentModel;

namespace AG.AamvaPDF417
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class SubfileDesignator
    {
        private string typeSubfile;
        public int Length;
        public int Offset;
        public string Body;
        public bool OffsetRight;
        public bool LengthRight;
        public int IndexDesignatorInTrackstring;

        public string TypeSubfile
        {
            get { return typeSubfile; }
            set { typeSubfile = value; }
        }

        public SubfileDesignator()
        {
            this.Body = "";
        }

        public SubfileDesignator(string typeSubfile, int length, int offset)
        {
            this.Body = "";
            this.TypeSubfile = typeSubfile;
            this.Length = length;
            this.Offset = offset;
        }

        /// <summary>
        /// Any text that int.TryParse rejects, such as null, "12a" or a number past int.MaxValue,
        /// leaves Length or Offset at 0 instead of throwing.
        /// </summary>
        public SubfileDesignator(string typeSubfile, string length, string offset)
        {
            this.Body = "";
            this.TypeSubfile = typeSubfile;
            if (!int.TryParse(length, out this.Length))
                this.Length = 0;

            if (!int.TryParse(offset, out this.Offset))
                this.Offset = 0;
        }

        static SubfileDesignator()
        {
            LicenseManager.Validate(typeof(SubfileDesignator));
        }
    }
}
