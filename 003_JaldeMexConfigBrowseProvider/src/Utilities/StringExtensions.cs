/*
 * String helpers for the provider. They supply a default label and split a separator-delimited
 * list into trimmed tokens. The tokens can then be returned as a sorted string or as a
 * case-insensitive set. A version string can also be turned into a Version. The sorted and set
 * helpers both rely on GetTrimmedArrangedTokens for splitting and trimming.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace JaldeMex.ConfigBrowseProvider.Utilities
{
    public static class StringExtensions
    {
        public static string GetDefaultIfEmptyOrNull(this string source, string defaultValue)
        {
            // For null or "" with defaultValue "Port", the result is "Port ", a space, then
            // Resources.Default.
            return (string.IsNullOrEmpty(source) ? defaultValue + " " + Resources.Default : source);
        }

        public static string GetTrimmedSortedStringByToken(this string source, string separator)
        {
            // Duplicates are compared ignoring case, and the first one seen is kept. For example,
            // "b, A, a" with "," gives "A, b".
            var result = new SortedSet<string>(GetTrimmedArrangedTokens(source, separator), StringComparer.OrdinalIgnoreCase);
            return string.Join(separator + " ", result);
        }

        public static HashSet<string> GetTrimmedStringHashSetByToken(this string source, string separator)
        {
            return new HashSet<string>(GetTrimmedArrangedTokens(source, separator), StringComparer.OrdinalIgnoreCase);
        }

        public static IEnumerable<string> GetTrimmedArrangedTokens(this string source, string separator)
        {
            // Empty entries are removed before trimming, so a blank token survives as "". For
            // example, " ,x" gives "" and "x".
            var tokens = source.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
            return tokens.Select(token => token.Trim());
        }

        public static Version ParseVersion(this string versionString)
        {
            if (string.IsNullOrEmpty(versionString))
            {
                throw new ArgumentException();
            }

            int majorVersion;
            // A bare integer such as "8" becomes 8.0. Any other input goes to Version.Parse, which
            // throws on malformed text.
            if (int.TryParse(
                    versionString,
                    NumberStyles.Integer,
                    CultureInfo.InvariantCulture,
                    out majorVersion))
            {
                return new Version(majorVersion, 0);
            }

            return Version.Parse(versionString);
        }

    }
}
