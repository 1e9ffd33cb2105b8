using System;

namespace myDataTypeDefi
{
    /// <summary>
    /// 时钟对象，用于记录时钟时间和数据，时钟时间一个时间段没有更新认为失效，可更新
    /// </summary>
    /// <typeparam name="TClockDataType">数据类型</typeparam>
    public class ClockObject<TClockDataType>
    {
        /// <summary>
        /// 最近一次时钟
        /// </summary>
        public DateTime LatestClockTime { get; private set; }
        /// <summary>
        /// 时钟失效时间
        /// </summary>
        public TimeSpan ExpireTimeSpan { get; private set; }
        /// <summary>
        /// 数据
        /// </summary>
        public TClockDataType Data { get; set; }
        /// <summary>
        /// 数据是否有效
        /// </summary>
        public bool Available
        {
            get
            {
                // Same rule as the cache: valid strictly before LatestClockTime plus
                // ExpireTimeSpan, in local time. A zero or negative span is never valid.
                return this.LatestClockTime.Add(this.ExpireTimeSpan) > DateTime.Now;
            }
        }

        /// <summary>
        /// 构造新的时钟对象
        /// </summary>
        /// <param name="expireTimeSpan">过期时间间隔</param>
        /// <param name="data">初始数据</param>
        public ClockObject(TimeSpan expireTimeSpan, TClockDataType data)
        {
            this.ExpireTimeSpan = expireTimeSpan;
            this.Data = data;
            this.LatestClockTime = DateTime.Now;
        }

        /// <summary>
        /// 更新时钟对象
        /// </summary>
        public void Update()
        {
            // Only the time is renewed. Data has its own public setter, and setting it does not
            // renew the clock, so call this after each new value.
            this.LatestClockTime = DateTime.Now;
        }
    }
}
