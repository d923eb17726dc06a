using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Channels
{
	/// <summary>
	/// Holds the settings of one configured channel instance as read from the Ini file.
	/// </summary>
	[LicenseProvider(typeof(TALNOZO.jBN))]
	class ChannelInstance
	{
		/// <summary>
		/// System Identifier
		/// </summary>
		private string id;

		/// <summary>
		/// Common Name of the instance.
		/// </summary>
		private string name;

		/// <summary>
		/// Channel Code
		/// </summary>
		private int channelCode;

		/// <summary>
		/// Is the Channel Open or Closed.
		/// </summary>
		private bool channelOpen;

		/// <summary>
		/// Mode of the channel.
		/// </summary>
		private ChannelMode mode;

		public ChannelInstance()
		{
			EBU.TBZ.SLV0fFIsptsZtjvFft17();
		}

		public string Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public int ChannelCode
		{
			get { return this.channelCode; }
			set { this.channelCode = value; }
		}

		public bool ChannelOpen
		{
			get { return this.channelOpen; }
			set { this.channelOpen = value; }
		}

		public ChannelMode Mode
		{
			get { return this.mode; }
			set { this.mode = value; }
		}

		/// <summary>
		///     Creates an instance from its settings (used for the Ini file).
		/// </summary>
		/// <param name="id">
		/// System Identifier
		/// </param>
		/// <param name="name">
		/// The <see cref="Name"/>.
		/// </param>
		/// <param name="settings">
		/// String that holds the <see cref="ChannelCode"/>, <see cref="Mode"/>
		/// and <see cref="ChannelOpen"/>.
		/// </param>
		/// <returns>
		///    The Instance, or null if the settings could not be read.
		/// </returns>
		public static ChannelInstance Create(string id, string name, string settings)
		{
			var created = new ChannelInstance();

			created.Id = id;
			created.Name = name;

			ChannelInstance instance = created;
			// Returns null only when the pattern does not match; a match with bad values throws
			// instead.
			if (!TryApplySettings(ref instance, settings))
			{
				return null;
			}

			return instance;
		}

		/// <summary>
		///     Parses the settings string and applies it to the instance.
		/// </summary>
		/// <param name="instance">
		///     The instance to apply the settings to.
		/// </param>
		/// <param name="settings">
		///     The string that holds the settings.
		/// </param>
		/// <returns>
		///     True, if the settings could be read.
		/// </returns>
		private static bool TryApplySettings(ref ChannelInstance instance, string settings)
		{
			// The defaults are applied only on a match, so a failed parse leaves the instance as
			// it was.
			bool open = default(bool);
			int code = default(int);
			ChannelMode channelMode = default(ChannelMode);

			Match match = Regex.Match(settings, oBd.YBA.lby(40562), RegexOptions.Compiled);
			if (match.Success)
			{
				// Open is true only for one exact text; any other value gives closed.
				open = match.Groups[oBd.YBA.lby(40648)].Value == oBd.YBA.lby(2158);
				// int.Parse and Enum.Parse throw on text the pattern lets through but that cannot
				// be converted, including overflowing numbers and unknown mode names.
				code = int.Parse(match.Groups[oBd.YBA.lby(40658)].Value);
				channelMode = ((ChannelMode)Enum.Parse(typeof(ChannelMode), match.Groups[oBd.YBA.lby(11588)].Value));

				instance.ChannelOpen = open;
				instance.ChannelCode = code;
				instance.Mode = channelMode;
			}

			return match.Success;
		}

		static ChannelInstance()
		{
			LicenseManager.Validate(typeof(ChannelInstance));
		}
	}
}
