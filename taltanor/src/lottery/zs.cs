/*
 * Declares plain data classes for number dictionaries, a per-issue grid, index buckets, draw
 * results, push plans, user task settings, a feed wrapper and online-count snapshots. They hold
 * only auto-properties and a few ToString overrides that return Code, so every rule linking one
 * field to another rests with the code that fills them. U_Plans nests a list of Plan, TaltanorData
 * a list of OpenData, and TALTANOR a single OpenData. None of the nested lists has an initializer,
 * so each is null on a freshly constructed instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using taltanor.lottery.tool;

namespace taltanor.lottery
{
    //号码字典
    public class ThreeItems
    {
        /// <summary>
        /// Id is a plain int with no generator here, so its uniqueness depends on whoever assigns
        /// it.
        /// </summary>
        public int Id { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// N1 to N3 are ints stored apart from the string Code. Nothing here parses Code, so a
        /// caller that changes one must update the other.
        /// </summary>
        public int N1 { get; set; }
        public int N2 { get; set; }
        public int N3 { get; set; }
        /// <summary>
        /// HZ, HW and KD are stored values, not computed from N1 to N3 in this class.
        /// </summary>
        public int HZ { get; set; }
        public int HW { get; set; }
        public int KD { get; set; }
        public string ZS { get; set; }
        public string XTDX { get; set; }
        public string XTJO { get; set; }
        public string XTZH { get; set; }
        public string XTLS { get; set; }
        public string ZX { get; set; }
        public string LH { get; set; }
        /// <summary>
        /// Returns Code, so an item converts to text as its number, and a null Code yields null.
        /// </summary>
        public override string ToString() {
            return Code;
        }
        
    }
    //凑号
    public class TwoItems
    {
        /// <summary>
        /// TwoItems mirrors ThreeItems with only N1 and N2 and without the ZX and LH fields.
        /// </summary>
        public int Id { get; set; }
        public string Code { get; set; }
        public int N1 { get; set; }
        public int N2 { get; set; }
        public int HZ { get; set; }
        public int HW { get; set; }
        public int KD { get; set; }
        public string ZS { get; set; }
        public string XTDX { get; set; }
        public string XTJO { get; set; }
        public string XTZH { get; set; }
        public string XTLS { get; set; }
        /// <summary>
        /// Like ThreeItems, string conversion gives Code only.
        /// </summary>
        public override string ToString()
        {
            return Code;
        }
    }
    //龙虎分类
    public class TwoLh
    {
        /// <summary>
        /// Besides the issue number and open number of one draw, the L, H and A properties repeat
        /// in ten triples suffixed 0 to 9, giving thirty string fields in all.
        /// </summary>
        public int Id { get; set; }
        public string IssueNo { get; set; }
        public string OpenNum { get; set; }
        public string L0 { get; set; }
        public string H0 { get; set; }
        public string A0 { get; set; }
        public string L1 { get; set; }
        public string H1 { get; set; }
        public string A1 { get; set; }
        public string L2 { get; set; }
        public string H2 { get; set; }
        public string A2 { get; set; }
        public string L3 { get; set; }
        public string H3 { get; set; }
        public string A3 { get; set; }
        public string L4 { get; set; }
        public string H4 { get; set; }
        public string A4 { get; set; }
        public string L5 { get; set; }
        public string H5 { get; set; }
        public string A5 { get; set; }
        public string L6 { get; set; }
        public string H6 { get; set; }
        public string A6 { get; set; }
        public string L7 { get; set; }
        public string H7 { get; set; }
        public string A7 { get; set; }
        public string L8 { get; set; }
        public string H8 { get; set; }
        public string A8 { get; set; }
        public string L9 { get; set; }
        public string H9 { get; set; }
        public string A9 { get; set; }

    }
    //指数分类
    public class Zhishu
    {
        /// <summary>
        /// Count is kept apart from Code and Text, and ToString returns Code only.
        /// </summary>
        public string Code { get; set; }
        public int Count { get; set; }
        public string Text { get; set; }
        public override string ToString()
        {
            return Code;
        }
    }
    //开奖号码结构
    [Serializable]
    public class TCode
    {
        /// <summary>
        /// Gl is a float with single precision, and Star, Count and Pos are plain ints with no
        /// range check.
        /// </summary>
        public int Id { get; set; }
        public int Star { get; set; }
        public int Count { get; set; }
        public string OpenNum { get; set; }
        public float Gl { get; set; }
        public int Pos { get; set; }
    }

    // 追号计划推送实体
    [Serializable]
    public class U_Plans
    {
        // 创建日期
        public DateTime DateStr { get; set; }
        // 生成期数
        public int Len { get; set; }
        // 批次数据量
        public int Count { get; set; }
        // 计划集
        public List<Plan> Plans { get; set; }
    }

    //开奖号码
    [Serializable]
    public class OpenData 
    {
        /// <summary>
        /// IssueNo and OpenNum are strings, so sorting by IssueNo is textual unless a caller parses
        /// it; for example, "99" sorts after "100".
        /// </summary>
        public int Id { get; set; }
        public string IssueNo { get; set; }
        public string OpenNum { get; set; }
        public DateTime OpenTime { get; set; }
    }

    //自定义任务配置
    public class T_UserGj 
    {

        /**
        * ID
        **/
        public int ID { get; set; }
        /**
        * 所属登录会话
        **/
        public string LoginId { get; set; }
        /**
        * 玩法
        **/
        public string PlayT { get; set; }
        /**
        * 位置
        **/
        public string Pos { get; set; }
        /**
        * 端口名
        **/
        public string Port { get; set; }
        /**
        * 任务标记
        **/
        public string Tag { get; set; }
        /**
        * 任务参数
        **/
        public string Arg { get; set; }
        /**
        * 倍投规则
        **/
        public int Tcr { get; set; }
        /**
        * 分组绑定
        **/
        public string Fuhao { get; set; }
        /**
        * 计划期数
        **/
        public int Targc { get; set; }
        /**
        * 计划次数
        **/
        public int Count { get; set; }
        /**
        * 连续不开提示
        **/
        public int Yilou { get; set; }
        /**
        * 计划位置
        **/
        public int TargPos { get; set; }
        /**
        * 输赢记录(1_0)
        **/
        public string Resoult { get; set; }
        /**
        * 追加注数
        **/
        public int Zhusu { get; set; }
        /**
        * 是否已执行
        **/
        public int IsE { get; set; }
    }

    //taltanor 数据
    public class TaltanorData {
        /// <summary>
        /// The lowercase property names let a serializer that keys on member names read and write
        /// code, message and items directly.
        /// </summary>
        public string code {get;set;}
        public string message {get;set;}
        public List<OpenData> items {get;set;}
    }

    //taltanor 数据
    class TALTANOR {
        /// <summary>
        /// TALTANOR has no access modifier, so it is internal to the assembly. It pairs one
        /// OpenData with an api string.
        /// </summary>
        public OpenData taltanor { get; set; }
        public string api { get; set; }
    }

    // 在线客户端量
    public class Online {
        // ID主键
        public int Id { get; set; }
        // 最新期号
        public string IssueNo { get; set; }
        // 最新开奖号码
        public string OpenNum { get; set; }
        // 记录时间
        public DateTime Onlinetime { get; set; }
        // 实时在线人数
        public long Onlinenumber { get; set; }
        /// <summary>
        /// Onlinechange, G and Her are longs, while Gout, Gst, Herout, Herst, Herout2 and Herst2
        /// are strings set independently of them.
        /// </summary>
        public long Onlinechange { get; set; }
        public long G { get; set; }
        public string Gout { get; set; }
        public string Gst { get; set; }
        public long Her { get; set; }
        public string Herout { get; set; }
        public string Herst { get; set; }
        public string Herout2 { get; set; }
        public string Herst2 { get; set; }
    }

    /// <summary>
    /// Plan holds five ints and nothing else, and U_Plans carries a list of these.
    /// </summary>
    public class Plan {
        // ID主键
        public int Id { get; set; }
        /// <summary>
        /// Dm, Qs, Tc and Win carry no range checks, so any int is accepted.
        /// </summary>
        public int Dm { get; set; }
        public int Qs { get; set; }
        public int Tc { get; set; }
        public int Win { get; set; }
    }
}
