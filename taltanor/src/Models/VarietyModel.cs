using System.Collections.Generic;

namespace taltanor.Models
{
    /// <summary>
    /// 彩种（服务器彩种列表的一项）
    /// </summary>
    public class VarietyModel
    {
        /// <summary>
        /// 彩种代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 彩种名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 分类
        /// </summary>
        public string Fenlei { get; set; }
        /// <summary>
        /// 彩种编号
        /// </summary>
        public string Cid { get; set; }
        /// <summary>
        /// 热门（"1"）
        /// </summary>
        public string Hot { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 每天期数
        /// </summary>
        public int TermClycle { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }
    }

    /// <summary>
    /// 彩种分类
    /// </summary>
    public class VarietyTypeModel
    {
        public string type { get; set; }
        public string Fenlei { get; set; }
        public int Index { get; set; }
        public string TypeName { get; set; }
        public List<VarietyModel> list { get; set; }
    }
}
