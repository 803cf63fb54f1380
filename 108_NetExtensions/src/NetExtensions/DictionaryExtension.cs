using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;

namespace NetExtensions
{
    /// <summary>
    /// Extension methods for <see cref="IDictionary{TKey,TValue}"/> class.
    /// </summary>
    public static class DictionaryExtension
    {
        /// <summary>
        /// Convert IEnumerable to Dictionary.
        /// </summary>
        /// <typeparam name="TKey">Dictionary key.</typeparam>
        /// <typeparam name="TValue">Dictionary <see cref="TKey"/>'s value.</typeparam>
        /// <param name="source">Object<see cref="TValue"/>'s list. Can not <c>null</c>.</param>
        /// <returns>Dictionary.</returns>
        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(
          this IEnumerable<(TKey, TValue)> source)
        {
            // Enumerable.ToDictionary throws on a duplicate key instead of keeping the first or
            // the last value.
            return source.ToDictionary(item => item.Item1, item => item.Item2);
        }

        /// <summary>
        /// Convert Dictionary to a sorted Dictionary.
        /// </summary>
        /// <typeparam name="TKey">Dictionary key type.</typeparam>
        /// <typeparam name="TValue">Dictionary <see cref="TKey"/>'s value type.</typeparam>
        /// <param name="source">The source. Can not <c>null</c>.</param>
        /// <returns>A sorted dictionary.</returns>
        public static SortedDictionary<TKey, TValue> ToSortedDictionary<TKey, TValue>(
          this IDictionary<TKey, TValue> source)
        {
            // Keys are copied and sorted with the default comparer for TKey; later changes to the
            // source are not reflected.
            return new SortedDictionary<TKey, TValue>(source);
        }

        /// <summary>
        /// Convert Dictionary to read only dictionary.
        /// </summary>
        public static ReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionary<TKey, TValue>(
          this IDictionary<TKey, TValue> source)
        {
            // ReadOnlyDictionary wraps the source without copying, so changes made through the
            // source stay visible to readers.
            return new ReadOnlyDictionary<TKey, TValue>(source);
        }

        /// <summary>
        /// Convert Key Value tuples to read only dictionary.
        /// </summary>
        public static ReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionary<TKey, TValue>(
          this IEnumerable<(TKey, TValue)> source)
        {
            // Builds a new Dictionary first, so the result is not tied to the tuples, and
            // duplicate keys throw.
            return source.ToDictionary().ToReadOnlyDictionary();
        }

        /// <summary>
        /// Gets the value or create new value based on the factory, if key is missing.
        /// </summary>
        public static TValue GetValueOrCreate<TKey, TValue>(
          this IDictionary<TKey, TValue> dict, TKey key, Func<TKey, TValue> createValue)
        {
            Contracts.RequireArgNotNull(dict, nameof(dict));
            Contracts.RequireArgNotNull(createValue, nameof(createValue));

            // The factory runs only when the key is missing and its result is stored, so later
            // calls return the same instance.
            if (!dict.TryGetValue(key, out var result)) dict[key] = result = createValue(key);
            return result;
        }
        /// <summary>
        /// Gets the value or create new value based on the factory, if key is missing.
        /// </summary>
        public static TValue GetValueOrCreate<TKey, TValue>(
          this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> createValue)
        {
            Contracts.RequireArgNotNull(dict, nameof(dict));
            Contracts.RequireArgNotNull(createValue, nameof(createValue));
            // Same as the key-aware overload, but the factory takes no key.
            if (!dict.TryGetValue(key, out var result))
                dict[key] = result = createValue(); // ReSharper disable once PossibleNullReferenceException
            return result;
        }

        /// <summary>
        /// Gets the value or creates a new one if key is missing.
        /// </summary>
        public static TValue GetValueOrNew<TKey, TValue>(
          this IDictionary<TKey, TValue> dict, TKey key)
          where TValue : new()
        {
            // Each missing key gets its own new TValue instance, stored in the dictionary before
            // it is returned.
            return dict.GetValueOrCreate(key, k => new TValue());
        }

        /// <summary>
        /// Gets the value or default.
        /// </summary>
        [CanBeNull]
        public static TValue GetValueOrDefault<TKey, TValue>(
          this IDictionary<TKey, TValue> dict, TKey key)
        {
            // A missing key yields default(TValue): null for reference types and zero for numbers,
            // the same as a stored default value.
            if (dict.TryGetValue(key, out var result))
                return result;
            return default;
        }
    }
}
