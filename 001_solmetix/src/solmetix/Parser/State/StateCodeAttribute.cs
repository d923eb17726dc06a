/*
 * Marks a class with one jurisdiction code, exposed as JC. The code is fixed at construction
 * because the setter is private. Classes only, one per class, and subclasses do not inherit it.
 */
using System;

namespace solmetix.Parser.State
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class StateCodeAttribute : Attribute
    {
        private string jurisdictionCode;
        public StateCodeAttribute(string code)
        {
            JC = code;
        }

        public string JC
        {
            get
            {
                return jurisdictionCode;
            }
            private set
            {
                jurisdictionCode = value;
            }
        }
    }
}
