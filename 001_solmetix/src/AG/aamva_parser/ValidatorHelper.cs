/*
 * Reports whether a field dictionary holds a non-null value under the given key.
 */
namespace AG.aamva_parser
{
	public static class ValidatorHelper
	{
		public static bool ValidateField(this System.Collections.Generic.Dictionary<string, string> fields, string type)
		{
			string val;
			return fields.TryGetValue(type, out val) && (val != null);
		}
	}
}
