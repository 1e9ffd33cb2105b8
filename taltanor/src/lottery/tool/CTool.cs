/*
 * Declares two serializable data holders. Three carries one code, its three positional digit
 * fields and several derived values, all as strings. ThreeCode groups a set of codes with a count
 * and a remark. Nothing here derives one field from another, so the code that fills a Three must
 * keep Dw1 to Dw3 consistent with Code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using taltanor.lottery;
using System.Drawing.Printing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using Newtonsoft.Json.Converters;

namespace taltanor.lottery.tool
{
    // 三星码对象 2018年2月28日 18:43:18
    [Serializable]
    public class Three
    {
        /*
         * 号码
         * */
        public string Code{ get; set; }
        /*
        * 形态
        * */
        public string Xts { get; set; }
        /*
         * 百位   
         * */
        public string Dw1{ get; set; }
        /*
         * 十位        
         * */
        public string Dw2{ get; set; }
        /*
         * 个位   
         * */
        public string Dw3{ get; set; }
        /// <summary>
        /// H1, K2, T3, Bdx and Bjo are strings like the rest, so any numeric value stored here must
        /// be parsed by the reader.
        /// </summary>
        public string H1 { get; set; }
        public string K2{ get; set; }
        public string T3 { get; set; }
        public string Bdx { get; set; }
        public string Bjo { get; set; }
        /*
         * 组合
         */
        public string Bzh { get; set; }
        public string Bls { get; set; }
        /*
         * 其它码
         */
        public string Qtxt { get; set; }

        /// <summary>
        /// Converting a Three to a string yields Code alone, and a null Code gives null.
        /// </summary>
        public override string ToString()
        {
            return Code;
        }
    }
    //三星码集 2018年2月28日 22:26:23
    [Serializable]
    public class ThreeCode {
        /// <summary>
        /// Codes and Count are set separately, and nothing recomputes Count from Codes.
        /// </summary>
        public string Codes { get; set; }
        public int Count { get; set; }
        public string Remark { get; set; }
    }
}
