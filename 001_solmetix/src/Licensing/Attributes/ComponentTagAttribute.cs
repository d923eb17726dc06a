/*
 * Declares a tag attribute whose constructors discard their arguments. Its uses stay in metadata
 * only when CONTRACTS_FULL is defined, and the type's first use runs a license validation.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
namespace Licensing.Attributes
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[Conditional("CONTRACTS_FULL")]
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
	internal sealed class ComponentTagAttribute : Attribute
	{
		public ComponentTagAttribute(string name, string value, bool enabled)
		{
		}

		public ComponentTagAttribute(string name, string value, string extra)
		{
		}

		static ComponentTagAttribute()
		{
			LicenseManager.Validate(typeof(ComponentTagAttribute));
		}
	}
}
