namespace Channels
{
	/// <summary>
	/// Mode of a channel; a settings string names the mode, which Enum.Parse reads.
	/// </summary>
	internal enum ChannelMode
	{
	}
}
