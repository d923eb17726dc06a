/*
 * Fills the two lookup tables of the transfer while it is built, so ContextMap and BodyMap exist
 * before any base parsing runs; each tab-separated line contributes its first column as key and
 * its second as value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Transfers.Alternate
{
	/// <summary>
	///    Free text transfer whose lookup tables are keyed by their first column.
	/// </summary>
	[LicenseProvider(typeof(TALNOZO.jBN))]
	class AlternateMapTransfer : Transfers.FreeTextTransfer
	{
		public AlternateMapTransfer(int contentStart, int metadataStart)
			: base(contentStart, metadataStart, 0)
		{
			EBU.TBZ.SLV0fFIsptsZtjvFft17();
			if (contentStart <= 0)
			{
				throw new ArgumentException(oBd.YBA.lby(40532));
			}

			this.ContextMap = this.ParseMap(cpL.lpT.yIV());
			this.BodyMap = this.ParseMap(cpL.lpT.IIB());
		}

		private Dictionary<string, string> ParseMap(string table)
		{
			if (string.IsNullOrEmpty(table))
			{
				throw new ArgumentException(oBd.YBA.lby(22562));
			}

			var map = new Dictionary<string, string>();
			string[] lines = table.Split('\n');

			for (int index = 0; index < lines.Length; index++)
			{
				string line = lines[index];
				if (string.IsNullOrEmpty(line))
				{
					continue;
				}

				string[] columns = line.Split('\t');
				// Lines with fewer than two columns are skipped and columns after the second are
				// ignored; Trim also drops a trailing '\r', so "K\tV\r" yields key "K", value "V".
				if (columns.Length >= 2)
				{
					// Add throws ArgumentException when two lines share a first column, which
					// aborts construction.
					map.Add(columns[0].Trim(), columns[1].Trim());
				}
			}

			return map;
		}

		static AlternateMapTransfer()
		{
			LicenseManager.Validate(typeof(AlternateMapTransfer));
		}
	}
}
