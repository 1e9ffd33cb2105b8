/*
 * Plain static wrappers over LINQ: OrderBy returns a sorted list, and Max returns the largest
 * projected double.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace myDataTypeDefi
{
    /// <summary>
    /// 集合辅助方法（普通静态方法，不与LINQ扩展方法冲突）
    /// </summary>
    public static class IEnumeratorExtensions
    {
        /// <summary>
        /// 按键排序并返回列表，comparer为null时用默认比较器
        /// </summary>
        public static List<T> OrderBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            // Enumerable.OrderBy is a stable sort, so elements with equal keys keep their source
            // order.
            return Enumerable.OrderBy(source, keySelector, comparer ?? Comparer<TKey>.Default).ToList();
        }

        /// <summary>
        /// 取最大值
        /// </summary>
        public static double Max<T>(IEnumerable<T> source, Func<T, double> selector)
        {
            // An empty source throws InvalidOperationException instead of returning a value.
            return Enumerable.Max(source, selector);
        }
    }
}
