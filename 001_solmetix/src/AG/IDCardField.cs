using System.Collections.Generic;

namespace AG
{
    /// <summary>
    /// One field of a parsed card: its value and whether the document carried it (encoded) or the
    /// presenter worked it out from other fields (inferred). A field the card does not give holds
    /// the default value and is neither.
    /// </summary>
    public class IDCardField<T>
    {
        private readonly T value;
        private readonly bool encoded;
        private readonly bool inferred;

        internal IDCardField(T value, bool encoded, bool inferred)
        {
            this.value = value;
            this.encoded = encoded;
            this.inferred = inferred;
        }

        public T Value
        {
            get { return value; }
        }

        internal bool IsEncoded
        {
            get { return encoded; }
        }

        internal bool IsInferred
        {
            get { return inferred; }
        }

        /// <summary>
        /// The value as text; an absent value gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// Two fields are equal when their values are equal, wherever the values came from.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as IDCardField<T>;
            return other != null && EqualityComparer<T>.Default.Equals(value, other.value);
        }

        public override int GetHashCode()
        {
            return value == null ? 0 : value.GetHashCode();
        }

        public static bool operator ==(IDCardField<T> left, IDCardField<T> right)
        {
            if (ReferenceEquals(left, right)) return true;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return false;
            return left.Equals(right);
        }

        public static bool operator !=(IDCardField<T> left, IDCardField<T> right)
        {
            return !(left == right);
        }
    }
}
