/*
 * Extension helpers: hex formatting of arrays, a Base64 shape check, a null-tolerant
 * case-insensitive comparison, and an indexed ForEach.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace DorsaTra.Common
{
    public static class Extensions
    {
        /// <summary>
        /// Formats the first length items as zero-padded upper-case hex joined by commas, e.g. {10,
        /// 255} with length 2 and 2 digits gives "0A,FF"; a length beyond the array throws.
        /// </summary>
        public static string ToCommaSeparatedHexString<T>(this T[] array, int length, int hexDigitCount = 2) where T: IConvertible
        {
            var sb = new StringBuilder();
            for (var i = 0; i < length; i++)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.Append(Convert.ToInt32(array[i]).ToString("X" + hexDigitCount));
            }
            return sb.ToString();
        }

        public static bool IsBase64String(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return false;

            s = s.Trim();

            // Checks shape only: a multiple of four characters from the Base64 alphabet ending in
            // at most two '=', e.g. "QUJD" passes and "QUJ" fails on length.
            return (s.Length % 4 == 0) && Regex.IsMatch(s, @"^[a-zA-Z0-9\+/]*={0,2}$", RegexOptions.None);

        }

        public static bool CompareIgnoreCase(this string toCompare, string toCompareAgainst)
        {
            if (null == toCompare)
            {
                return false;
            }
            // Null on either side returns false, so two nulls are not equal.
            if (null == toCompareAgainst)
            {
                return false;
            }
            return toCompare.Equals(toCompareAgainst, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Passes each item with its zero-based index and returns the count of items visited.
        /// </summary>
        public static int ForEach<T>(this IEnumerable<T> list, Action<int, T> action)
        {
            if (null == action)
            {
                throw new ArgumentNullException("action missing");
            }

            var index = 0;
            foreach (var item in list)
            {
                action(index++, item);
            }

            return index;
        }

        /// <summary>
        /// Adds the items in order to any collection (e.g. an ObservableCollection, which has no AddRange).
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }



    }

}
