namespace AG.Functional
{
    /// <summary>
    /// A type and the attribute found on it (null when it has none).
    /// </summary>
    public class TypeAttributePair<T, A>
    {
        public readonly T type;
        private readonly A attribute;

        public TypeAttributePair(T type, A attribute)
        {
            this.type = type;
            this.attribute = attribute;
        }

        public A GetAttribute()
        {
            return attribute;
        }
    }
}
