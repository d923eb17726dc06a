namespace C4S
{
    /// <summary>
    /// This is a marker attribute with no members. It can appear once per class or struct and is
    /// not inherited.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class D4w : System.Attribute
    {
		public D4w()
		{
		}
	}
}
