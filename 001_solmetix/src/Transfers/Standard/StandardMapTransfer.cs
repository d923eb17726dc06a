/*
 * Loads ContextMap and BodyMap while the transfer is constructed, from the same two tables the
 * Alternate transfer reads, turning each tab-separated line into a first-column key with its
 * second column as value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Transfers.Standard
{
	/// <summary>
	///     Free text transfer whose lookup tables are keyed by their first column.
	/// </summary>
	[LicenseProvider(typeof(TALNOZO.jBN))]
	class StandardMapTransfer : Transfers.FreeTextTransfer
	{
		public StandardMapTransfer(int contentStart, int metadataStart)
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
				// Lines with fewer than two columns are skipped; for "K\tV\tX\r" only "K" and "V"
				// are kept, with the '\r' removed by Trim.
				if (columns.Length >= 2)
				{
					// A repeated first column makes Add throw ArgumentException, so the tables
					// must hold unique keys.
					map.Add(columns[0].Trim(), columns[1].Trim());
				}
			}

			return map;
		}

		static StandardMapTransfer()
		{
			LicenseManager.Validate(typeof(StandardMapTransfer));
		}
	}
}
