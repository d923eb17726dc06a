using System;

namespace AG
{
    /// <summary>Mark a class property, method or argument as a document datum</summary>
    public class DocumentAttribute : Attribute
    {
        public DocumentAttribute () { }
    }
}
