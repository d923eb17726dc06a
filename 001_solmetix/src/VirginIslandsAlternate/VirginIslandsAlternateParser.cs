/*
 * Registers a second Virgin Islands parser under its own Guid, built from the same AAMVA element
 * table and the inherited Parse.
 */
using Drivers.Identity.VerifiedHealthCardParser.Attributes;

namespace VirginIslandsAlternate
{
	[ParserInfo("Virgin Islands, U.S.", Priority = 1, Guid = "{081B71EF-C858-448D-8949-1F5AE0846F4F}")]
	internal class VirginIslandsAlternateParser : TableParsers.TableDrivenParser
	{
		public VirginIslandsAlternateParser() : base(AamvaElementTable)
		{
		}
	}
}
