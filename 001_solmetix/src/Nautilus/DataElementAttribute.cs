using System;

namespace Nautilus
{
    /// <summary>
    /// The group a card property belongs to.
    /// </summary>
    public enum DataElementCategory
    {
        CustomerInfo,
        CustomerAddress,
        CustomerPhysicalDescription,
        DocumentInfo
    }

    /// <summary>
    /// Marks a card property with its <see cref="DataElementCategory"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DataElementAttribute : Attribute
    {
        private readonly DataElementCategory category;

        public DataElementAttribute(DataElementCategory category)
        {
            this.category = category;
        }

        public DataElementCategory Category
        {
            get { return category; }
        }
    }

    /// <summary>
    /// Marks a card property that every card must fill.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class MandatoryAttribute : Attribute
    {
    }
}
