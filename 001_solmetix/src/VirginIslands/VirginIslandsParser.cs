/*
 * Registers a Virgin Islands parser that uses the AAMVA element table and the inherited
 * table-driven Parse unchanged.
 */
using Drivers.Identity.VerifiedHealthCardParser.Attributes;

namespace VirginIslands
{
	[ParserInfo("Virgin Islands, U.S.", Priority = 1, Guid = "{66C4F813-BA01-475C-ACED-4CE7FEC54E5C}")]
	internal class VirginIslandsParser : TableParsers.TableDrivenParser
	{
		public VirginIslandsParser() : base(AamvaElementTable)
		{
		}
	}
}
