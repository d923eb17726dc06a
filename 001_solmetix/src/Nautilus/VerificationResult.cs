/*
 * Holds one device's verification outcome as a code, status, message and weight, all freely
 * settable.
 */
using System.ComponentModel;

namespace Nautilus
{
/// <summary>
/// Verification result for a device
/// </summary>
[LicenseProvider(typeof(TALNOZO.jBN))]
public class VerificationResult
{
	private string _Code;

	private VerificationStatus _Status;

	private string _Messgar;

	private int _Weight;

	public string Code
	{
		get
		{
			return _Code;
		}
		set
		{
			_Code = value;
		}
	}



	public VerificationStatus Status
	{
		get
		{
			return _Status;
		}
		set
		{
			_Status = value;
		}
	}



	public string Messgar
	{
		get
		{
			return _Messgar;
		}
		set
		{
			_Messgar = value;
		}
	}



	public int Weight
	{
		get
		{
			return _Weight;
		}
		set
		{
			_Weight = value;
		}
	}



	public VerificationResult()
	{
		_Code = "";
		_Messgar = "";
		// New results start with empty strings and Weight -1, and Status keeps its enum's zero
		// value.
		_Weight = -1;
	}

	static VerificationResult()
	{
		// Runs once before the type is first used and throws if the license check fails.
		LicenseManager.Validate(typeof(VerificationResult));
	}
}
}
