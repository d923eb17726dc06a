namespace SELVARIA
{
	/// <summary>
	/// Which way Encryption scatters the characters of its text.
	/// </summary>
	internal enum CipherKind
	{
		Out,
		In
	}
}
