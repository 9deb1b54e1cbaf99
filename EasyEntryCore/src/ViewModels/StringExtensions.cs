/*
 * Null-tolerant string helpers. Trimming turns null, empty or whitespace-only input into null, so
 * " ab " gives "ab" and "  " gives null. Lowercasing returns such values unchanged.
 */
using System;

namespace EasyEntry.Core.ViewModels
{
    public static class StringExtensions
    {
        public static string TrimToNullSafe(this string s)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                s = s.Trim();
            }
            else
            {
                s = null;
            }
            return s;
        }
        public static string ToLowerInvariantSafe(this string s)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                s = s.ToLowerInvariant();
            }

            return s;
        }
    }
}
