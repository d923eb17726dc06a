using System;

namespace AG
{
    /// <summary>Mark a class property, method or argument as part of a name</summary>
    public class NameAttribute : Attribute
    {
        public NameAttribute () { }
    }
}
