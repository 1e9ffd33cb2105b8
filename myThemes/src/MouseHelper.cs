/*
 * Counts repeated mouse clicks by keeping one MouseClickInfo per exact click position in a shared
 * static dictionary. GetClickCount raises the count when the same position is hit on the same
 * OriginalSource within ClickInterval seconds of the previous click. Otherwise it starts a new
 * entry at 1. Each counting call then runs Clear to drop stale entries, all under a lock on the
 * dictionary.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;

namespace taltanor.myThemes
{
    /// <summary>
    /// 鼠标单击信息
    /// </summary>
    public class MouseClickInfo
    {
        /// <summary>
        /// 鼠标点
        /// </summary>
        public Point Point { get; set; }

        /// <summary>
        /// 单击时间
        /// </summary>
        public DateTime ClickTime { get; set; }

        /// <summary>
        /// 对象源
        /// </summary>
        public Object OriginalSource { get; set; }

        /// <summary>
        /// 单击次数
        /// </summary>
        public int ClickCount { get; set; }

        public MouseClickInfo(Point p, DateTime d, Object s)
        {
            Point = p;
            ClickTime = d;
            OriginalSource = s;
            // A new entry is the first click of a series.
            ClickCount = 1;
        }

    }



    /// <summary>
    /// 鼠标帮助类 解决多击问题
    /// </summary>
    public static class MouseHelper
    {
        private static Dictionary<Point, MouseClickInfo> _clickInfos = new Dictionary<Point, MouseClickInfo>();

        /// <summary>
        /// 单击间隔时间 (秒)
        /// </summary>
        public static double ClickInterval { get; set; }

        static MouseHelper()
        {
            ClickInterval = 0.5;
        }

        /// <summary>
        /// 获得鼠标单击次数
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static int GetClickCount(MouseEventArgs e)
        {
            // Returns 0 without touching the dictionary when there is no event or no source.
            if (e == null || e.OriginalSource == null) return 0;
            Point p = e.GetPosition(null);
            var d = DateTime.Now;
            lock (_clickInfos)
            {
                MouseClickInfo info;
                if (_clickInfos.ContainsKey(p))
                {
                    info = _clickInfos[p];
                    // ClickTime moves forward on each counted click, so the interval runs from the
                    // last click: with 0.5 seconds, clicks at 0, 0.4 and 0.8 seconds on the same
                    // spot count 1, 2, 3.
                    if ((d - info.ClickTime).TotalSeconds < ClickInterval && e.OriginalSource == info.OriginalSource)
                    {
                        info.ClickCount++;
                        info.ClickTime = d;
                    }
                    else
                    {
                        info = new MouseClickInfo(p, d, e.OriginalSource);
                        _clickInfos[p] = info;
                    }
                }
                else
                {
                    info = new MouseClickInfo(p, d, e.OriginalSource);
                    _clickInfos.Add(info.Point, info);
                }
                Clear();
                return info.ClickCount;
            }

        }

        /// <summary>
        /// 清理非法字典数据
        /// </summary>
        private static void Clear()
        {
            var d = DateTime.Now;
            // Iterates over a copy, because removing from a dictionary while enumerating it
            // throws. Age is compared in minutes against ClickInterval, so the default 0.5 keeps
            // entries for 30 seconds.
            foreach (MouseClickInfo info in new List<MouseClickInfo>(_clickInfos.Values))
            {
                if ((d - info.ClickTime).TotalMinutes > ClickInterval)
                {
                    _clickInfos.Remove(info.Point);
                }
            }
        }

    }
}
