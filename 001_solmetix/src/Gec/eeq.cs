namespace Gec
{
	/// <summary>
	/// Holds the activation request that the licence check writes when asked to create one.
	/// </summary>
	internal static class eeq
	{
		internal static string zp8;
	}
}
