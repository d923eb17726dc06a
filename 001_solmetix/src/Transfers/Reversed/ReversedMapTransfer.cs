/*
 * Builds ContextMap and BodyMap while the transfer is constructed, reading tab-separated lines the
 * other way round from the first-column-keyed transfers: the second column becomes the key and the
 * first the value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Transfers.Reversed
{
	/// <summary>
	///    Free text transfer whose lookup tables are keyed by their second column.
	/// </summary>
	[LicenseProvider(typeof(TALNOZO.jBN))]
	class ReversedMapTransfer : Transfers.FreeTextTransfer
	{
		public ReversedMapTransfer(int contentStart, int metadataStart)
			: base(contentStart, metadataStart, 0)
		{
			EBU.TBZ.SLV0fFIsptsZtjvFft17();
			if (contentStart <= 0)
			{
				throw new ArgumentException(oBd.YBA.lby(40532));
			}

			this.ContextMap = this.ParseMap(cpL.lpT.JIa());
			this.BodyMap = this.ParseMap(cpL.lpT.NIu());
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
				// Lines with fewer than two columns are skipped, and Trim removes a trailing '\r'
				// left by "\r\n" line ends.
				if (columns.Length >= 2)
				{
					// Columns are swapped here, so "K\tV" stores key "V" with value "K"; two lines
					// with the same second column make Add throw and stop construction.
					map.Add(columns[1].Trim(), columns[0].Trim());
				}
			}

			return map;
		}

		static ReversedMapTransfer()
		{
			LicenseManager.Validate(typeof(ReversedMapTransfer));
		}
	}
}
