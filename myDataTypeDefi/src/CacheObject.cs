/*
 * Holds one cached value with a lifetime counted from the last time the data was set. The
 * constructor and UpdateData both stamp LatestUpdateTime with the local clock. Available adds
 * ExpireTimeSpan to that stamp and compares the result with the current time whenever it is read.
 * Data stays readable after expiry, so callers must check Available themselves.
 */
using System;

namespace myDataTypeDefi
{
    public class CacheObject<TCacheObject>
    {
        /// <summary>
        /// 上次缓存更新时间
        /// </summary>
        public DateTime LatestUpdateTime { get; private set; }
        /// <summary>
        /// 缓存时效
        /// </summary>
        public TimeSpan ExpireTimeSpan { get; private set; }
        /// <summary>
        /// 缓存数据
        /// </summary>
        public TCacheObject Data { get; private set; }
        /// <summary>
        /// 缓存数据是否有效
        /// </summary>
        public bool Available
        {
            get
            {
                // The comparison is strict. For example, with data set at 10:00:00 and a span of 5
                // minutes, Available is true only before 10:05:00. A zero or negative span makes
                // it false at once.
                return this.LatestUpdateTime.Add(this.ExpireTimeSpan) > DateTime.Now;
            }
        }

        /// <summary>
        /// 构造新的接口调用缓存对象
        /// </summary>
        /// <param name="expireTimeSpan">过期时间间隔</param>
        /// <param name="data">初始缓存数据</param>
        public CacheObject(TimeSpan expireTimeSpan, TCacheObject data)
        {
            this.ExpireTimeSpan = expireTimeSpan;
            this.Data = data;
            this.LatestUpdateTime = DateTime.Now;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="newData">用于更新的数据</param>
        public void UpdateData(TCacheObject newData)
        {
            // Updating restarts the lifetime from now, even if the previous data had already
            // expired.
            this.LatestUpdateTime = DateTime.Now;
            this.Data = newData;
        }
    }
}
