namespace SELVARIA
{
	/// <summary>
	/// Where Encryption puts its random padding.
	/// </summary>
	internal enum PadPosition
	{
		Before,
		After
	}
}
