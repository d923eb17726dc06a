namespace LeN
{
	/// <summary>
	/// Licence status. Valid is not the default value, so a status that was never set does not
	/// read as licensed.
	/// </summary>
	internal enum XeU
	{
		mgY = 0,
		Valid = 1,
		htm = 3,
		vGR = 4,
		rGZ = 5,
		xGp = 6,
		eGl = 7,
		VCL = 8,
		oem = 9,
		flFull = 10,
		err = 11,
		ecc = 12,
		MasterEncode = oem,
		NetPublish = flFull,
		NetPublish2 = err,
		dedico = eGl
	}
}
