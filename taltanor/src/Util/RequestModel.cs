using System.Collections.Generic;
using Newtonsoft.Json;

namespace taltanor.Util
{
    /// <summary>
    /// 接口请求：地址参数与POST内容
    /// </summary>
    public class RequestModel
    {
        /// <summary>
        /// 地址参数（非空时以?开头）
        /// </summary>
        public string parames { get; set; }

        /// <summary>
        /// POST内容（JSON）
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// 生成请求
        /// </summary>
        /// <param name="query">地址参数，如 cid=1&amp;count=100</param>
        /// <param name="param">同样的参数，作为POST内容</param>
        public static RequestModel GenerateRequest(string query, Dictionary<string, string> param = null)
        {
            return new RequestModel()
            {
                parames = string.IsNullOrEmpty(query) ? "" : "?" + query,
                data = JsonConvert.SerializeObject(param ?? new Dictionary<string, string>())
            };
        }
    }

    /// <summary>
    /// 接口返回结果
    /// </summary>
    public class TyResultModel
    {
        /// <summary>
        /// 结果代码，"1"为成功
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 返回的说明
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 返回的数据
        /// </summary>
        public object data { get; set; }
    }

    /// <summary>
    /// JSON 辅助
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// JSON 反序列化
        /// </summary>
        public static T JsonDe<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
