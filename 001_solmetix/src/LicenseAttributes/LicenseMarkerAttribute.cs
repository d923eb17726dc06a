using System;

namespace LicenseAttributes
{
	/// <summary>
	/// Applies at most once to a class or struct and is not inherited.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	internal sealed class LicenseMarkerAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseMarkerAttribute"/> class.
		/// </summary>
		public LicenseMarkerAttribute()
		{
		}
	}

}
