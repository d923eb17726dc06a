/*
 * Pairs a year with a string of valid versions for that year, with no checks.
 */
namespace AG
{
    internal class ValidAAMVAPerYear
    {
        private int _year;
        private string _listOfValidVersions;
        public int Year { get { return _year; } set { _year = value; } }
        public string ListOfValidVersions { get { return _listOfValidVersions; } set { _listOfValidVersions = value; } }
    }
}
