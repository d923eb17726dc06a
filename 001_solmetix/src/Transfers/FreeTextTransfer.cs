using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.ComponentModel;

namespace Transfers
{
	/// <summary>
	///     Base class for Free Text Data Transfers, both import and export.
	/// </summary>
	[LicenseProvider(typeof(TALNOZO.jBN))]
	abstract class FreeTextTransfer
	{
		/// <summary>
		///     The index that the segment content begins at.
		/// </summary>
		protected readonly int ContentStart;

		/// <summary>
		///     The index that the metadata begins at.
		/// </summary>
		protected readonly int MetadataStart;

		/// <summary>
		///     The index that the position indicator begins at.
		/// </summary>
		protected readonly int PositionStart;

		/// <summary>
		///     Collection containing each element of the Free Text File.
		/// </summary>
		protected List<string> Elements;

		/// <summary>
		///     Holds all known keys of the parsed FTX.
		/// </summary>
		protected Dictionary<string, string> KnownKeys;

		/// <summary>
		///     Delimiter between the sections of the body.
		/// </summary>
		protected char SectionDelimiter;

		/// <summary>
		///     Key-Value pairs of the content.
		/// </summary>
		protected Dictionary<string, string> ContentPairs;

		/// <summary>
		///     Function code read from the header.
		/// </summary>
		protected string FunctionCode;

		/// <summary>
		///     The parsed sections, keyed by their three character code.
		/// </summary>
		protected Dictionary<string, string> Sections;

		/// <summary>
		///     Lookup table of the contexts.
		/// </summary>
		protected Dictionary<string, string> ContextMap;

		/// <summary>
		///     Number of FTX Units.
		/// </summary>
		protected int UnitCount;

		/// <summary>
		///     Lookup table of the body.
		/// </summary>
		protected Dictionary<string, string> BodyMap;

		/// <summary>
		///     Delimiter of simple data elements.
		/// </summary>
		protected char SimpleDelimiter;

		/// <summary>
		///     Delimiter of component data elements.
		/// </summary>
		protected char ComponentDelimiter;

		/// <summary>
		///     The content on the Unit as string.
		/// </summary>
		protected string Content;

		/// <summary>
		///     Was the parse succesful?
		/// </summary>
		protected bool ParseSucceeded;

		/// <summary>
		/// Value of the Functional qualifier.
		/// </summary>
		protected string FunctionQualifier;

		/// <summary>
		/// Encoding type for the Unit content.
		/// </summary>
		protected string ContentEncoding;

		/// <summary>
		///    Document code of the segment.
		/// </summary>
		protected string DocumentCode;

		/// <summary>
		///    Is this a free text from a laboratory?
		/// </summary>
		protected bool IsLaboratory;

		/// <summary>
		///     Base constructor for FTX fields.
		/// </summary>
		/// <param name="contentStart">
		///     The index that the content begins at.
		/// </param>
		/// <param name="metadataStart">
		///     The index that the metadata begins at.
		/// </param>
		/// <param name="positionStart">
		///     The index that the position indicator begins at.
		/// </param>
		protected FreeTextTransfer(int contentStart, int metadataStart, int positionStart = 0)
		{
			// Runs before any field is set, so every constructor in this hierarchy starts with the
			// same call ahead of its own work.
			EBU.TBZ.SLV0fFIsptsZtjvFft17();
			this.Elements = new List<string>();
			this.KnownKeys = new Dictionary<string, string>();
			this.ContentPairs = new Dictionary<string, string>();
			this.Sections = new Dictionary<string, string>();
			// Defaults to one unit so ParseContent scans at least one marker slot when no header
			// supplies a count.
			this.UnitCount = 1;
			this.ParseSucceeded = true;
			this.FunctionQualifier = string.Empty;
			this.ContentEncoding = string.Empty;
			this.DocumentCode = string.Empty;

			// The range is checked after the collections are created, so a rejected value throws
			// before any offset is stored.
			if (contentStart <= 0)
			{
				throw new ArgumentException(cpL.lpT.LhT());
			}

			this.ContentStart = contentStart;
			this.MetadataStart = metadataStart;
			this.PositionStart = positionStart;
		}

		/// <summary>
		///     Adds a line to the Element Collection.
		/// </summary>
		/// <param name="line">
		///     The string line to be added.
		/// </param>
		protected void AddElement(string line)
		{
			this.Elements.Add(line);
		}

		/// <summary>
		///     Adds a string to the Associative Array.
		/// </summary>
		/// <param name="line">
		///     The string line to be added.
		/// </param>
		protected void AddKey(string line)
		{
			Match match = Regex.Match(line, oBd.YBA.lby(39148));
			if (match.Success)
			{
				this.KnownKeys.Add(oBd.YBA.lby(7022), match.Groups[oBd.YBA.lby(39348)].Value);
			}
		}

		/// <summary>
		///     Parse the code values of the content of FTX.
		/// </summary>
		protected virtual void ParseContent()
		{
			if (oBd.YBA.Ubc(876))
			{
				if (this.ContentStart <= 0)
				{
					// Re-checked here because subclasses may call ParseContent on a state the
					// constructor never saw; each failure logs, clears ParseSucceeded and returns
					// without touching Sections.
					Yn.xC.MQz(string.Format(oBd.YBA.lby(39362), this.ContentStart));
					this.ParseSucceeded = false;
					return;
				}

				if (this.UnitCount <= 0)
				{
					Yn.xC.MQz(string.Format(oBd.YBA.lby(39494), this.UnitCount));
					this.ParseSucceeded = false;
					return;
				}

				if (this.Content == null)
				{
					Yn.xC.MQz(oBd.YBA.lby(39634));
					this.ParseSucceeded = false;
					return;
				}

				// Units are laid out in fixed ten-character slots from ContentStart; with
				// ContentStart 20 and three units the two-character marker is read at 20, 30 and
				// 40.
				int position = this.ContentStart;
				string marker = string.Empty;

				for (int unit = 0; unit < this.UnitCount; unit++)
				{
					// Throws if a slot runs past the end of Content, since the loop trusts
					// UnitCount against the actual length.
					marker = this.Content.Substring(position, 2);
					if (marker == oBd.YBA.lby(3168) || marker == oBd.YBA.lby(3752))
					{
						// The first matching marker is recorded and the scan stops; position stays
						// on that slot for the length read below.
						this.KnownKeys[oBd.YBA.lby(6720)] = marker;
						break;
					}

					position += 10;
				}

				// A fallback of -1 separates "no qualifier match" from a real position, which is
				// never negative.
				int start = this.FindPositionAfterQualifier(-1);

				if (start == -1)
				{
					// The four characters right after the marker hold a length; if no marker
					// matched, position is one slot past the last unit scanned.
					int length = Convert.ToInt32(this.Content.Substring(position + 2, 4));
					start = this.FindQualifierStart(length);
				}

				// Skips one leading digit so the start lands past a single-digit prefix.
				if (Char.IsDigit(this.Content[start]))
				{
					start++;
				}

				// Steps back one character when the two before start are a digit then a non-digit
				// and are not the marker, so that pair is kept in the body.
				if (start >= 2 && !this.Content.Substring(start - 2, 2).Equals(marker)
				    && !Char.IsDigit(this.Content[start - 1]) && Char.IsDigit(this.Content[start - 2]))
				{
					start--;
				}

				// A successful qualifier match overrides the adjusted start; otherwise the
				// adjusted value is passed through as the fallback.
				start = this.FindPositionAfterQualifier(start);

				int bodyLength = (this.Content.Length - start);
				string body = this.Content.Substring(start, bodyLength);

				// A marker left at the front of the body is removed so it is not read as part of a
				// section code.
				if (body.StartsWith(oBd.YBA.lby(3168)) || body.StartsWith(oBd.YBA.lby(3752)))
				{
					body = body.Substring(2);
				}

				if (body.StartsWith(oBd.YBA.lby(6422)))
				{
					body = body.Substring(1);
				}

				// Both delimiters split sections, so a component delimiter also ends a section.
				foreach (string section in body.Split(this.SectionDelimiter, this.ComponentDelimiter))
				{
					// Pieces under three characters have no full code and are dropped; a repeated
					// code keeps the last text seen.
					if (!string.IsNullOrEmpty(section) && section.Length >= 3)
					{
						string code = section.Substring(0, 3);
						string text = section.Substring(3, section.Length - 3).Trim(' ', '\t', '\r', '\n');

						this.Sections[code] = text;
					}
				}

				// The Sections null test is only for the message; with a null collection the Count
				// term would still throw.
				if (this.Sections == null || this.Sections.Count == 0)
				{
					Yn.xC.MQz(oBd.YBA.lby(39760) + (this.Sections == null ? oBd.YBA.lby(36888) : string.Empty)
					                             + (this.Sections.Count == 0 ? oBd.YBA.lby(36938) : string.Empty)
					                             + oBd.YBA.lby(10010));
					this.ParseSucceeded = false;
					return;
				}
			}
		}

		/// <summary>
		///    Calculate the start position of the qualifier within the given length.
		/// </summary>
		/// <param name="length">
		///     Length of the content to search.
		/// </param>
		/// <returns>
		///    The start position of the qualifier, or the given length if none was found.
		/// </returns>
		protected int FindQualifierStart(int length)
		{
			// The search is capped at the content length so Substring cannot run past the end.
			int searchLength = length > this.Content.Length ? this.Content.Length : length;
			int index = this.Content.Substring(0, searchLength).IndexOf(oBd.YBA.lby(39820), StringComparison.InvariantCultureIgnoreCase);

			// A match at index 0 is treated like no match, and the caller then gets the length
			// back unchanged.
			if (index <= 0)
			{
				return length;
			}

			// Two is added to step over the matched text, so the result points just past it.
			return index + 2;
		}

		/// <summary>
		///     Find the position next after a qualifier.
		/// </summary>
		/// <param name="fallback">
		///     The position returned when no qualifier is found.
		/// </param>
		/// <returns>
		///     The position of the character.
		/// </returns>
		protected int FindPositionAfterQualifier(int fallback = 0)
		{
			// The returned offset comes from the first ordinal occurrence of the group's text,
			// which can sit earlier than the regex match itself.
			Match match = Regex.Match(this.Content, oBd.YBA.lby(39834), RegexOptions.Compiled);
			if (!match.Success)
			{
				return fallback;
			}

			return this.Content.IndexOf(match.Groups[oBd.YBA.lby(39892)].Value, StringComparison.Ordinal)
			       + match.Groups[oBd.YBA.lby(39892)].Value.Length;
		}

		/// <summary>
		///    Set the indentation of the debug output.
		/// </summary>
		/// <param name="level">
		///     Level
		/// </param>
		/// <param name="exception">
		///    The exception, which must not be null.
		/// </param>
		protected static void SetDebugIndent(int level, Exception exception)
		{
			// The exception is only checked for null; the indent is set from level alone.
			if (exception == null)
			{
				throw new ArgumentNullException(oBd.YBA.lby(29230));
			}

			Debug.IndentLevel = level;
		}

		/// <summary>
		///     Reads the value of the Functional Qualifier.
		/// </summary>
		protected void ReadFunctionQualifier()
		{
			// Falls back to a second search text only when the first is absent.
			int index = this.Content.IndexOf(oBd.YBA.lby(4494));
			if (index < 0)
			{
				index = this.Content.IndexOf(oBd.YBA.lby(4506));
			}

			if (index >= 0)
			{
				// The qualifier is the two characters eleven past the match; this throws if
				// Content ends before that.
				this.FunctionQualifier = this.Content.Substring(index + 11, 2);
			}
		}

		/// <summary>
		///     Parses the header of the content.
		/// </summary>
		/// <param name="context">
		///    Text that precedes the logged error message.
		/// </param>
		protected void ParseHeader(string context)
		{
			if (oBd.YBA.Ubc(880))
			{
				Match match = Regex.Match(this.Content, oBd.YBA.lby(39900));
				if (match.Success)
				{
					this.FunctionCode = match.Groups[oBd.YBA.lby(36082)].Value;

					// Only three function codes are accepted; any other code logs with the
					// caller's context and marks the parse failed.
					if (this.FunctionCode.Equals(oBd.YBA.lby(36104)) || this.FunctionCode.Equals(oBd.YBA.lby(4506))
					    || this.FunctionCode.Equals(oBd.YBA.lby(36134)))
					{
						// Add throws if the key already exists, so the header should be parsed
						// once per instance.
						this.KnownKeys.Add(oBd.YBA.lby(2608), match.Groups[oBd.YBA.lby(40128)].Value);
						this.FunctionQualifier = match.Groups[oBd.YBA.lby(40138)].Value;
						this.ContentEncoding = match.Groups[oBd.YBA.lby(40168)].Value;

						// A count that does not parse as an integer falls back to one unit.
						if (!int.TryParse(match.Groups[oBd.YBA.lby(40212)].Value, out this.UnitCount))
						{
							this.UnitCount = 1;
						}
					}
					else
					{
						Yn.xC.MQz(context + oBd.YBA.lby(36290) + this.FunctionCode + oBd.YBA.lby(36368));
						this.ParseSucceeded = false;
					}
				}
			}
		}

		/// <summary>
		///     Parses the header of laboratory content, which is built differently
		///     from the regular one.
		/// </summary>
		/// <param name="context">
		///     Text that precedes the logged error message.
		/// </param>
		protected void ParseLabHeader(string context)
		{
			if (oBd.YBA.Ubc(884))
			{
				string pattern = string.Empty;

				// Two patterns are tried in order, and the second only when the first finds
				// nothing; a match of either ends the loop whether accepted or not.
				for (int attempt = 0; attempt < 2; attempt++)
				{
					pattern = oBd.YBA.lby(40250);
					if (attempt == 1)
					{
						pattern = oBd.YBA.lby(40418);
					}

					Match match = Regex.Match(this.Content, pattern);
					if (match.Success)
					{
						this.FunctionCode = match.Groups[oBd.YBA.lby(36082)].Value;

						if (this.FunctionCode.Equals(oBd.YBA.lby(36104)) || this.FunctionCode.Equals(oBd.YBA.lby(4506))
						    || this.FunctionCode.Equals(oBd.YBA.lby(36134)))
						{
							this.KnownKeys.Add(oBd.YBA.lby(2608), match.Groups[oBd.YBA.lby(40128)].Value);
							this.FunctionQualifier = match.Groups[oBd.YBA.lby(40138)].Value;

							// A count group that did not take part in the match leaves the count
							// at one.
							if (!match.Groups[oBd.YBA.lby(40212)].Success)
							{
								this.UnitCount = 1;
								break;
							}

							if (!int.TryParse(match.Groups[oBd.YBA.lby(40212)].Value, out this.UnitCount))
							{
								this.UnitCount = 1;
								break;
							}

							break;
						}

						Yn.xC.MQz(context + oBd.YBA.lby(36290) + this.FunctionCode + oBd.YBA.lby(36368));
						this.ParseSucceeded = false;
						break;
					}
				}
			}
		}

		/// <summary>
		///     Searches the Key/Value Container to see if the content is one of
		///     the known canned responses.
		/// </summary>
		/// <returns>
		///     True, if it is a known canned response.
		/// </returns>
		protected bool IsCannedResponse()
		{
			if (this.KnownKeys.TryGetValue(oBd.YBA.lby(2608), out string id))
			{
				// Find returns null when no entry has this id, and the comparison then depends on
				// how A4W handles null.
				if (tWm.PWe.M5i.Find(m => m.IIN == id).A4W() == oBd.YBA.lby(26846))
				{
					// The marker decides the result only when the other key is absent; otherwise
					// false.
					if (!this.KnownKeys.TryGetValue(oBd.YBA.lby(2938), out _) && this.KnownKeys.TryGetValue(oBd.YBA.lby(6720), out string marker))
					{
						return marker.Equals(oBd.YBA.lby(3752));
					}
				}
				else
				{
					return false;
				}
			}

			return false;
		}

		static FreeTextTransfer()
		{
			// Runs once per type before first use; a failed validation makes the type unusable.
			LicenseManager.Validate(typeof(FreeTextTransfer));
		}
	}
}
