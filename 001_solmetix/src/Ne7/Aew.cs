namespace Ne7
{
	/// <summary>
	/// Holds the payload of a licence that the licence check loaded on request.
	/// </summary>
	internal static class Aew
	{
		internal static byte[] Wpi;
	}
}
