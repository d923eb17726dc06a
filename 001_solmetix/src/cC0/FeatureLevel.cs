namespace cC0
{
	/// <summary>
	/// The edition a licence grants.
	/// </summary>
	internal enum FeatureLevel
	{
		Pdf417AndQrCode,
		Pdf417,
		WideAspectPdf417,
		QrCode
	}
}
