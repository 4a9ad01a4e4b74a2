// Stand-in for NI's core framework assembly (NationalInstruments.Core): hashing, exception filtering, the base window,
// long paths and the collection extensions the library calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace NationalInstruments.Core
{
    /// <summary>Combines hash codes.</summary>
    public static class HashCodeHelper
    {
        /// <summary>Combines hash codes; a missing one counts as zero.</summary>
        /// <param name="hashCodes">The hash codes.</param>
        /// <returns>The combined hash code.</returns>
        public static int CombineHashCodes(params int?[] hashCodes)
        {
            return hashCodes.Aggregate(17, (combined, hashCode) => unchecked((combined * 31) + (hashCode ?? 0)));
        }
    }

    /// <summary>Decides which exceptions may be caught.</summary>
    public static class ExceptionHelper
    {
        /// <summary>Tells whether an exception may be caught: fatal ones may not.</summary>
        /// <param name="exception">The exception.</param>
        /// <returns>False for fatal exceptions, otherwise true.</returns>
        public static bool ShouldExceptionBeCaught(Exception exception)
        {
            return !(exception is OutOfMemoryException || exception is StackOverflowException || exception is AccessViolationException);
        }
    }

    /// <summary>The base of the shell's windows.</summary>
    public class BaseWindow : Window
    {
    }
}

namespace NationalInstruments.Core.IO
{
    /// <summary>Path functions that accept long paths.</summary>
    public static class LongPath
    {
        /// <summary>See <see cref="Path.IsPathRooted(string)" />.</summary>
        /// <param name="path">The path.</param>
        /// <returns>Whether the path is rooted.</returns>
        public static bool IsPathRooted(string path) => Path.IsPathRooted(path);

        /// <summary>See <see cref="Path.GetFullPath(string)" />.</summary>
        /// <param name="path">The path.</param>
        /// <returns>The full path.</returns>
        public static string GetFullPath(string path) => Path.GetFullPath(path);

        /// <summary>See <see cref="Path.GetDirectoryName(string)" />.</summary>
        /// <param name="path">The path.</param>
        /// <returns>The directory.</returns>
        public static string GetDirectoryName(string path) => Path.GetDirectoryName(path);

        /// <summary>See <see cref="Path.GetPathRoot(string)" />.</summary>
        /// <param name="path">The path.</param>
        /// <returns>The root.</returns>
        public static string GetPathRoot(string path) => Path.GetPathRoot(path);

        /// <summary>See <see cref="Path.Combine(string, string)" />.</summary>
        /// <param name="path1">The first path.</param>
        /// <param name="path2">The second path.</param>
        /// <returns>The combined path.</returns>
        public static string Combine(string path1, string path2) => Path.Combine(path1, path2);
    }
}

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>Collection extensions.</summary>
    public static class CollectionExtensions
    {
        /// <summary>Adds the pairs whose keys the dictionary lacks.</summary>
        /// <typeparam name="TKey">The key type.</typeparam>
        /// <typeparam name="TValue">The value type.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="pairs">The pairs to add.</param>
        public static void AddRangeIfNew<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> pairs)
        {
            foreach (var pair in pairs)
            {
                dictionary.TryAdd(pair.Key, pair.Value);
            }
        }

        /// <summary>Adds the pairs; a key the dictionary has already is an error.</summary>
        /// <typeparam name="TKey">The key type.</typeparam>
        /// <typeparam name="TValue">The value type.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="pairs">The pairs to add.</param>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> pairs)
        {
            foreach (var pair in pairs)
            {
                dictionary.Add(pair);
            }
        }

        /// <summary>Makes an enumerable of one item.</summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="item">The item.</param>
        /// <returns>The enumerable.</returns>
        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }
    }
}
