using System.Reflection;

namespace AG
{
    public static class SmartCopy
    {
        /// <summary>
        /// A new <typeparamref name="T"/> with every settable property set from the source's
        /// readable property of the same name. An <see cref="IDCardField{T}"/> gives its value; a
        /// null field leaves the property at its default.
        /// </summary>
        public static T CopyProperties<T>(object source) where T : new()
        {
            var target = new T();
            foreach (var targetProperty in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!targetProperty.CanWrite) continue;
                var sourceProperty = source.GetType().GetProperty(targetProperty.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sourceProperty == null || !sourceProperty.CanRead) continue;
                var value = sourceProperty.GetValue(source, null);
                var type = sourceProperty.PropertyType;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDCardField<>))
                    value = value == null ? null : type.GetProperty("Value").GetValue(value, null);
                if (value == null || targetProperty.PropertyType.IsInstanceOfType(value))
                    targetProperty.SetValue(target, value, null);
            }
            return target;
        }
    }
}
