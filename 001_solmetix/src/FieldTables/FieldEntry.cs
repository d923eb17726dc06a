/*
 * Holds one row of a field table: a start pattern and an end pattern that bracket a value, the
 * name the value is stored under, and a code. Create fills in all four in one call.
 */
namespace FieldTables
{
	internal class FieldEntry
	{
		private string code = "";

		private string startPattern;

		private string endPattern;

		private string name;

		public string GetCode()
		{
			return code;
		}

		public void SetCode(string value)
		{
			code = value;
		}

		public string GetStartPattern()
		{
			return startPattern;
		}

		public void SetStartPattern(string value)
		{
			startPattern = value;
		}

		public string GetEndPattern()
		{
			return endPattern;
		}

		public void SetEndPattern(string value)
		{
			endPattern = value;
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		/// <summary>
		/// The parameters are not in field order: l becomes Name, p the start pattern, r the end
		/// pattern and s the code.
		/// </summary>
		public static FieldEntry Create(string l, string p, string r, string s)
		{
			FieldEntry entry = new FieldEntry();
			entry.SetStartPattern(p);
			entry.SetEndPattern(r);
			entry.Name = l;
			entry.SetCode(s);
			return entry;
		}
	}
}
