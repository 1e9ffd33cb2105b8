using System.Collections.Generic;

namespace taltanor.Models
{
    /// <summary>
    /// 拼接二次过滤条件（按DataContractSerializer深拷贝，只放普通列表）
    /// </summary>
    public class SecondaryModel
    {
        /// <summary>
        /// 条件个数
        /// </summary>
        public int cptCount { get; set; }
        /// <summary>
        /// 每个条件的号码组
        /// </summary>
        public List<List<List<byte>>> arrlist { get; set; }
        /// <summary>
        /// 每个条件允许的中奖个数
        /// </summary>
        public List<List<int>> winnersNum { get; set; }
        /// <summary>
        /// 每个条件的拆分位数
        /// </summary>
        public List<int> splitNum { get; set; }
        /// <summary>
        /// 每个条件是否组选
        /// </summary>
        public List<bool> zuhao { get; set; }
        /// <summary>
        /// 是否组号
        /// </summary>
        public bool IsZuhao { get; set; }
    }
}
