using System;

namespace AG.Functional
{
    public static class FuncHelper
    {
        /// <summary>
        /// Null-safe member access: <paramref name="selector"/> applied to <paramref name="source"/>,
        /// or the default result when the source is null.
        /// </summary>
        public static TResult With<TSource, TResult>(this TSource source, Func<TSource, TResult> selector)
            where TSource : class
        {
            return source == null ? default(TResult) : selector(source);
        }

        /// <summary>
        /// <paramref name="selector"/> applied to <paramref name="source"/>.
        /// </summary>
        public static TResult Apply<TSource, TResult>(this TSource source, Func<TSource, TResult> selector)
        {
            return selector(source);
        }
    }
}
