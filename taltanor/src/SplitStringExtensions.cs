/*
 * Extension methods that join each item's string with a separator, optionally left-padding each
 * item with zeros. The non-generic overload casts its items to object and hands them to the
 * generic one, so both produce the same output.
 */
using System.Collections.Generic;
using System.Linq;

namespace taltanor
{
    /// <summary>
    /// 序列转分隔字符串
    /// </summary>
    public static class SplitStringExtensions
    {
        /// <summary>
        /// 各项的字符串以分隔符连接
        /// </summary>
        public static string ToSplitString<T>(this IEnumerable<T> source, string split)
        {
            // An empty sequence yields an empty string.
            return string.Join(split, source.Select(x => x.ToString()));
        }

        /// <summary>
        /// 非泛型序列（如ListBox.SelectedItems）各项的字符串以分隔符连接
        /// </summary>
        public static string ToSplitString(this System.Collections.IEnumerable source, string split)
        {
            return source.Cast<object>().ToSplitString(split);
        }

        /// <summary>
        /// 各项补零到指定宽度后以分隔符连接，如宽度2时3,12为"03,12"
        /// </summary>
        public static string ToSplitNumberString<T>(this IEnumerable<T> source, int width, string split = ",")
        {
            // PadLeft never shortens a value, so an item already wider than width stays as it is;
            // for example, 123 at width 2 stays "123".
            return string.Join(split, source.Select(x => x.ToString().PadLeft(width, '0')));
        }
    }
}
