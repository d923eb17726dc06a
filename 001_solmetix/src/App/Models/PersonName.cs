/*
 * Holds the five parts of a person's name with no validation or joining. First, middle and last
 * name are properties, while prefix and suffix use explicit get/set methods. All parts start as
 * null. The static constructor runs the licence check for the type on first use.
 */
namespace App.Models
{
    using System.ComponentModel;

    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class PersonName
    {
        private string prefix;
        private string middleName;
        private string suffix;
        private string firstName;
        private string lastName;

        static PersonName()
        {
            LicenseManager.Validate(typeof(PersonName));
        }

        public PersonName()
        {
        }

        /// <summary>
        /// Does not build a name from the parts. It returns the default object text, which is the
        /// type's full name.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }

        public string FirstName
        {
            get
            {
                return this.firstName;
            }
            set
            {
                this.firstName = value;
            }
        }

        public string LastName
        {
            get
            {
                return this.lastName;
            }
            set
            {
                this.lastName = value;
            }
        }

        public string MiddleName
        {
            get
            {
                return this.middleName;
            }
            set
            {
                this.middleName = value;
            }
        }

        /// <summary>
        /// Prefix and suffix are reached only through these method pairs, not through properties,
        /// so property-based binding or serialization will not see them.
        /// </summary>
        public string GetPrefix()
        {
            return this.prefix;
        }

        public void SetPrefix(string value)
        {
            this.prefix = value;
        }

        public string GetSuffix()
        {
            return this.suffix;
        }

        public void SetSuffix(string value)
        {
            this.suffix = value;
        }
    }
}
