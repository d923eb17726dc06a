namespace AG.Functional
{
    /// <summary>
    /// Null-safe helpers over <see cref="IDCardField{T}"/>: a missing field (null) passes through
    /// the filters and gives the fallback value in Return.
    /// </summary>
    public static class IDCardHelper
    {
        /// <summary>
        /// The field's value, or <paramref name="fallback"/> when there is no field.
        /// </summary>
        public static T Return<T>(this IDCardField<T> field, T fallback = default(T))
        {
            return field == null ? fallback : field.Value;
        }

        /// <summary>
        /// The field when the document carried it, otherwise null.
        /// </summary>
        public static IDCardField<T> Encoded<T>(this IDCardField<T> field)
        {
            return field != null && field.IsEncoded ? field : null;
        }

        /// <summary>
        /// The field when the document carried it or it was inferred, otherwise null.
        /// </summary>
        public static IDCardField<T> EncodedOrInferred<T>(this IDCardField<T> field)
        {
            return field != null && (field.IsEncoded || field.IsInferred) ? field : null;
        }

        /// <summary>
        /// Wraps a value worked out by the library rather than read from the document.
        /// </summary>
        public static IDCardField<T> AsInferred<T>(T value)
        {
            return new IDCardField<T>(value, false, true);
        }

        /// <summary>
        /// Wraps a number (the dispatcher's result weight) as inferred text.
        /// </summary>
        public static IDCardField<string> hao(int value)
        {
            return AsInferred(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
