/*
 * Builds number predictions from norm expressions set up in XML and checks them against draws. The
 * constructor or LoadXml reads the attributes and derives the size of the number space and the
 * largest allowed count of predicted items. GetDMSM evaluates every norm on a draw through
 * GetNormValue, turns those values into DMSMCount distinct number items with the plan parameter,
 * and formats them as text. CheckDMSMCorrection evaluates a draw the same way and tests whether
 * any predicted item hits, and GetGroupExpression renders the items as a nested condition
 * expression. Groups whose name contains 任选 use only the first StandardCount norms, while other
 * groups use every norm; the compiled functions, variables and _dataMap are built on the first
 * GetNormValue call and reused after that.
 */
using myDataTypeDefi;
using taltanor.DataEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
namespace taltanor.CP.app
{
    /// <summary>
    /// 任选计划，简单预测的扩展，用于取数组的算法
    /// </summary>
    public class ExtendNormPlan : NotifyPropertyChangedBase, IDataPlan
    {
        #region CONstant
        /// <summary>
        /// 默认的玩法分组名称
        /// </summary>
        public const string DEFAULT_GROUPNAME = "直选大底系列";
        #endregion

        #region fields

        /// <summary>
        /// Backing field for CurParameterCopy; GetDMSM falls back to it when it is called with a
        /// null parameter.
        /// </summary>
        private PlanParameter _curParameterCopy;
        /// <summary>依赖变量</summary>
        private DataVariable[] _dataVaribles;
        /// <summary>
        /// One compiled function per entry of Norms, in the same order. It stays null until the
        /// first GetNormValue call runs Init, and that null check is how the deferred setup is
        /// detected.
        /// </summary>
        private NumberFunction[] _functions;
        /// <summary>
        /// Each list holds its position's values in ascending order, from MinValue to MaxValue. An
        /// index into that list is one digit of the mixed-radix item index used in GetDMSM and
        /// CheckInnerData.
        /// </summary>
        private List<List<int>> _dataMap;//记录了每个位置所有可选的值

        #endregion

        #region properties
        /// <summary>计划是否是用户自定义的</summary>
        public bool IsCustomPlan { get { return false; } }

        /// <summary>计划是否能根据当前数据确定'当前期'</summary>
        public bool CanScreenDataDuring { get { return false; } }

        /// <summary>
        /// 当前计划临时分析的期
        /// </summary>
        public List<int> DataDuring { get; set; }

        /// <summary>
        /// 计划临时分析的数据唯一内容，以及对应下标
        /// </summary>
        public Dictionary<int, string> SourceDataDuring { get; private set; }

        /// <summary>序号</summary>
        public int Index { get; set; }

        /// <summary>分析计划名称</summary>
        public string Name { get; private set; }

        /// <summary>
        /// 计划所属的类别
        /// </summary>
        public string Group { get; private set; }

        /// <summary>
        /// 生成输入文本时用的输入框占位符
        /// </summary>
        public string Placeholder { get; private set; }

        /// <summary>对应玩法的简要说明</summary>
        public string Description { get; set; }

        /// <summary>
        ///与当前选择的数据范围有关
        /// </summary>
        public List<PlanParameter> Parameters {
            get {
                return _parameters;
            }
        }
        /// <summary>
        /// Backing list returned as is by Parameters, so callers edit this same instance.
        /// </summary>
        private List<PlanParameter> _parameters = new List<PlanParameter>();

        /// <summary>分析计划当前选择参数的临时拷贝</summary>
        public PlanParameter CurParameterCopy {
            get { return _curParameterCopy; }
            set {
                // A reference check avoids raising the change event when the same object is
                // assigned again.
                if (ReferenceEquals(this._curParameterCopy, value)) {
                    return;
                }
                this._curParameterCopy = value;
                RaisePropertyChanged("CurParameterCopy");
            }
        }

        /// <summary>
        /// Norm definitions copied from the constructor argument. Position i of every number item,
        /// of _functions and of _dataMap belongs to Norms[i].
        /// </summary>
        public List<LotteryDataNorm> Norms { get; private set; }

        /// <summary>分析计划生成的定码的类型</summary>
        public DMSMType DSType { get; private set; }

        /// <summary>可选定胆的最多个数</summary>
        public int MaxDMSMCount { get; private set; }
        /// <summary>可选定胆的最少个数</summary>
        public int MinDMSMCount { get; private set; }

        /// <summary>默认定胆个数</summary>
        public int DefaultDSCount { get; private set; }
        /// <summary>
        /// 标配个数
        /// </summary>
        public int StandardCount { get; private set; }
        /// <summary>默认复式形态的 可选个数</summary>
        public int DefaultCycle { get; private set; }

        /// <summary>
        /// 是否随机性组选计划
        /// </summary>
        public bool IsDiff { get; private set; }


        /// <summary>
        /// 是否递增型计划
        /// </summary>
        public bool IsAscending { get; private set; }
        /// <summary>
        /// Number of distinct items over the positions in use: the product of the range sizes.
        /// GetDMSM uses it as the exclusive upper bound of item indices. Example: three norms over
        /// 0..9 give 10*10*10 = 1000.
        /// </summary>
        private int _allZuhe;
        #endregion

        #region constructor


        /// <summary>
        /// 根据配置文件创建实例
        /// </summary>
        /// <param name="config"></param>
        /// <param name="norms"></param>
        public ExtendNormPlan(XElement config, IEnumerable<LotteryDataNorm> norms) {
            // A null config returns before Norms is assigned, which leaves every property at its
            // default.
            if (config == null) { return; }

            var attr = config.Attribute("DSType");
            if (attr != null) {
                // Convert.ToInt32 throws on non-numeric text, so a malformed numeric attribute
                // stops construction.
                this.DSType = (DMSMType)Convert.ToInt32(attr.Value);
            }

            attr = config.Attribute("Name");
            if (attr != null) {
                this.Name = attr.Value;
            }

            attr = config.Attribute("Placeholder");
            this.Placeholder = attr != null ? attr.Value : null;

            attr = config.Attribute("Group");
            this.Group = attr != null ? attr.Value : ExtendNormPlan.DEFAULT_GROUPNAME;
            attr = config.Attribute("StandardCount");
            // StandardCount is read before the group branch because the 任选 branch needs it. Its
            // default is 3.
            this.StandardCount = attr != null ? Convert.ToInt32(attr.Value) : 3;
            // Only the first StandardCount norms count toward the space size, so norms must hold
            // at least that many entries or the indexing throws. Example: StandardCount 3 over
            // five norms of 0..9 gives 1000, not 100000.
            if (Group.Contains("任选")) {
                this.Norms = new List<LotteryDataNorm>(norms);
                var l = 1;
                for (int i = 0; i < StandardCount; i++) {
                    l *= (int)(this.Norms[i].MaxValue - this.Norms[i].MinValue + 1);
                }
                _allZuhe = l;
                MinDMSMCount = 1;
            } else {
                this.Norms = new List<LotteryDataNorm>(norms);

                // Every norm counts here. For example, two norms over 1..6 give 36.
                var l = 1;
                foreach (var item in norms) {
                    l *= (int)(item.MaxValue - item.MinValue + 1);
                }
                _allZuhe = l;
                MinDMSMCount = 1;
            }

            attr = config.Attribute("Description");
            if (attr != null) {
                this.Description = attr.Value;
            }

            attr = config.Attribute("DefaultCycle");
            this.DefaultCycle = attr != null ? Convert.ToInt32(attr.Value) : 3;

            attr = config.Attribute("Index");
            this.Index = attr != null ? Convert.ToInt32(attr.Value) : int.MaxValue;

            attr = config.Attribute("IsDiff");
            this.IsDiff = attr != null ? Convert.ToBoolean(attr.Value) : false;

            attr = config.Attribute("IsAscending");
            this.IsAscending = attr != null ? Convert.ToBoolean(attr.Value) : false;

            attr = config.Attribute("MaxDMSMCount");
            // Ascending plans have no derived maximum, so these configs must set the MaxDMSMCount
            // attribute.
            if (IsAscending && attr == null) {
                throw new Exception("递增型的单选计划配置需要指定最大定码个数！");
            }
            if (attr != null) {
                this.MaxDMSMCount = Convert.ToInt32(attr.Value);
            } else if (this.IsDiff) {
                if (Group.Contains("任选")) {
                    var l = 1;
                    for (int i = 0; i < StandardCount; i++) {
                        // Each factor is the range size minus the number of values in that
                        // position's FN list, and the product minus one becomes the maximum.
                        // Example: three 0..9 positions with two FN values each give 8*8*8 - 1 =
                        // 511.
                        l *= (int)(this.Norms[i].MaxValue - this.Norms[i].MinValue - this.Norms[i].FN.Count + 1);
                    }
                    this.MaxDMSMCount = l - 1;
                } else {
                    //分析这个组选计划，最多可以有几个销号可变
                    double m = 1;
                    // Each later position loses one more choice because the values must differ.
                    // Three 0..9 norms with empty FN give 10*9*8 = 720, so MaxDMSMCount is 719.
                    for (int i = 0; i < Norms.Count; i++) {
                        var item = Norms[i];
                        m *= (item.MaxValue - item.MinValue - item.FN.Count + 1 - i);
                    }
                    this.MaxDMSMCount = (int)m - 1;
                }
            } else {
                if (Group.Contains("任选")) {
                    var l = 1;
                    for (int i = 0; i < StandardCount; i++) {
                        l *= (int)(this.Norms[i].MaxValue - this.Norms[i].MinValue - this.Norms[i].FN.Count + 1);
                    }
                    this.MaxDMSMCount = l - 1;
                } else {
                    var l = 1;
                    foreach (var item in Norms) {
                        l *= (int)(item.MaxValue - item.MinValue - item.FN.Count + 1);
                    }
                    this.MaxDMSMCount = l - 1;
                }
            }

            attr = config.Attribute("DefaultDSCount");
            // Without the attribute, the default is about a third of the item count plus one,
            // capped at 10. MaxDMSMCount 999 gives min(10, 334) = 10, and MaxDMSMCount 5 gives
            // min(10, 3) = 3.
            this.DefaultDSCount = attr != null ? Convert.ToInt32(attr.Value) : Math.Min(10, (MaxDMSMCount + 1) / 3 + 1);
        }

        /// <summary>
        /// Reads the same attributes onto an existing instance and reuses the Norms set during
        /// construction. _allZuhe is not recomputed here, and MaxDMSMCount is derived from all
        /// Norms without the 任选 limit to StandardCount.
        /// </summary>
        public void LoadXml(XElement config) {
            if (config == null) { return; }

            var attr = config.Attribute("DSType");
            if (attr != null) {
                this.DSType = (DMSMType)Convert.ToInt32(attr.Value);
            }

            attr = config.Attribute("Name");
            if (attr != null) {
                this.Name = attr.Value;
            }

            attr = config.Attribute("Placeholder");
            this.Placeholder = attr != null ? attr.Value : null;

            attr = config.Attribute("Group");
            this.Group = attr != null ? attr.Value : ExtendNormPlan.DEFAULT_GROUPNAME;

            attr = config.Attribute("Description");
            if (attr != null) {
                this.Description = attr.Value;
            }

            attr = config.Attribute("DefaultDSCount");
            // This default is computed before MaxDMSMCount is re-derived below. It therefore uses
            // the MaxDMSMCount left by the constructor or by an earlier LoadXml.
            this.DefaultDSCount = attr != null ? Convert.ToInt32(attr.Value) : Math.Min(10, (MaxDMSMCount + 1) / 3 + 1);

            attr = config.Attribute("DefaultCycle");
            this.DefaultCycle = attr != null ? Convert.ToInt32(attr.Value) : 3;

            attr = config.Attribute("Index");
            this.Index = attr != null ? Convert.ToInt32(attr.Value) : int.MaxValue;

            attr = config.Attribute("IsDiff");
            this.IsDiff = attr != null ? Convert.ToBoolean(attr.Value) : false;

            attr = config.Attribute("IsAscending");
            this.IsAscending = attr != null ? Convert.ToBoolean(attr.Value) : false;


            attr = config.Attribute("MaxDMSMCount");
            if (IsAscending && attr == null) {
                throw new Exception("递增型的单选计划配置需要指定最大定码个数！");
            }
            if (attr != null) {
                this.MaxDMSMCount = Convert.ToInt32(attr.Value);
            } else if (this.IsDiff) {
                //分析这个组选计划，最多可以有几个销号可变
                double m = 1;
                for (int i = 0; i < Norms.Count; i++) {
                    var item = Norms[i];
                    m *= (item.MaxValue - item.MinValue - item.FN.Count + 1 - i);
                }
                this.MaxDMSMCount = (int)m - 1;
            } else {
                var l = 1;
                foreach (var item in Norms) {
                    l *= (int)(item.MaxValue - item.MinValue - item.FN.Count + 1);
                }
                this.MaxDMSMCount = l - 1;
            }

            attr = config.Attribute("StandardCount");
            // StandardCount is read last, so the MaxDMSMCount derivation above does not depend on
            // it here.
            this.StandardCount = attr != null ? Convert.ToInt32(attr.Value) : 3;
        }

        public override string ToString() {
            return this.Name;
        }

        #endregion

        #region methods

        /// <summary>
        /// 获得定胆，杀码
        /// </summary>
        /// <param name="planParameter">使用的参数，为空则使用 CurParameterCopy 参数</param>
        /// <returns></returns>
        public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter) {
            // Falls back to the stored copy. If that is also null, the Modulus access below
            // throws.
            if (ReferenceEquals(planParameter, null)) { planParameter = this.CurParameterCopy; }

            // value holds one raw result per entry of Norms. Each entry is made non-negative in
            // place before it is used.
            var value = GetNormValue(data);
            int length = planParameter.Modulus.Length;

            // Exclusive upper bound for item indices.
            float s1 = _allZuhe;
            List<int[]> numberItems = new List<int[]>(planParameter.DMSMCount);
            // Indices already emitted in this call, which keeps the items distinct.
            List<int> aii = new List<int>();
            // Each pass builds one item. If the item driven by the parameter is invalid or
            // repeated, a nearby free index is used instead.
            for (int i = 0; i < planParameter.DMSMCount; i++) {
                bool huifu = false;
                int allIndex = 0;
                // 获取方案
                if (Group.Contains("任选")) {
                    var numberItem = new int[StandardCount];
                    for (int j = 0; j < StandardCount; j++) {
                        value[j] = Math.Abs(value[j]);
                        // GetNextValue receives the pass number, the norm value, the draw term and
                        // the position's range, and its result is treated as a value from that
                        // range.
                        int t = planParameter.GetNextValue(i, value[j], data.Term, (int)Norms[j].MinValue, (int)Norms[j].MaxValue);
                        numberItem[j] = t;
                        var quna = 1;
                        // quna is the place value of position j: the product of the sizes of all
                        // later positions. With three 0..9 positions, [3,5,7] maps to 3*100 + 5*10
                        // + 7 = 357.
                        for (int k = StandardCount - 1; k > j; k--) {
                            quna *= _dataMap[k].Count;
                        }
                        allIndex += _dataMap[j].IndexOf(0 + t) * quna;
                    }

                    // Searches outward from the rejected index, trying allIndex-1, then
                    // allIndex+1, then allIndex-2, then allIndex+2 and so on. Indices that are out
                    // of range, already used or fail CheckInnerData are skipped. Once one side
                    // runs out, only the other side advances, and the exception is thrown when
                    // both are exhausted. Example: if 357 is taken, 356 is tried first and 358
                    // next.
                    if (!CheckInnerData(numberItem) || aii.Contains(allIndex)) {
                        var s = allIndex;
                        var k = s - 1;
                        var found = -1;
                        while (s >= s1 || aii.Contains(s) || !CheckInnerData(s)) {
                            s++;
                            if (k >= 0 && !aii.Contains(k) && CheckInnerData(k)) {
                                found = k;
                                break;
                            }
                            k--;
                            if (k < 0 && s >= s1) {
                                throw new Exception("获取胆码/杀码时出错：GetDMSM");
                            }
                        }
                        huifu = true;
                        allIndex = found >= 0 ? found : s;
                    }

                    // Decodes the substituted index back into values by dividing by each place
                    // value in turn, so 358 becomes 3, 5, 8.
                    if (huifu) {
                        var xx = allIndex;
                        for (int k = 0; k < StandardCount; k++) {
                            var quan1 = 1;
                            for (int a = StandardCount - 1; a > k; a--) {
                                quan1 *= _dataMap[a].Count;
                            }
                            numberItem[k] = _dataMap[k][xx / quan1];
                            xx %= quan1;
                        }
                    }
                    aii.Add(allIndex);
                    numberItems.Add(numberItem);
                } else {
                    // Same procedure as the 任选 branch, applied to every norm instead of only the
                    // first StandardCount.
                    var numberItem = new int[Norms.Count];
                    for (int j = 0; j < Norms.Count; j++) {
                        value[j] = Math.Abs(value[j]);
                        int t = planParameter.GetNextValue(i, value[j], data.Term, (int)Norms[j].MinValue, (int)Norms[j].MaxValue);
                        numberItem[j] = t;
                        var quna = 1;
                        for (int k = Norms.Count - 1; k > j; k--) {
                            quna *= _dataMap[k].Count;
                        }
                        allIndex += _dataMap[j].IndexOf(0 + t) * quna;
                    }

                    if (!CheckInnerData(numberItem) || aii.Contains(allIndex)) {
                        var s = allIndex;
                        var k = s - 1;
                        var found = -1;
                        while (s >= s1 || aii.Contains(s) || !CheckInnerData(s)) {
                            s++;
                            if (k >= 0 && !aii.Contains(k) && CheckInnerData(k)) {
                                found = k;
                                break;
                            }
                            k--;
                            if (k < 0 && s >= s1) {
                                throw new Exception("获取胆码/杀码时出错：GetDMSM");
                            }
                        }
                        huifu = true;
                        allIndex = found >= 0 ? found : s;
                    }

                    if (huifu) {
                        var xx = allIndex;
                        for (int k = 0; k < Norms.Count; k++) {
                            var quan1 = 1;
                            for (int a = Norms.Count - 1; a > k; a--) {
                                quan1 *= _dataMap[a].Count;
                            }
                            numberItem[k] = _dataMap[k][xx / quan1];
                            xx %= quan1;
                        }
                    }
                    aii.Add(allIndex);
                    numberItems.Add(numberItem);
                }
            }

            var dmsm = new DMSMObject();
            dmsm.ValueList = new List<string>();
            // Items are ordered by their text form, which is built with the digit count of the
            // largest MaxValue as the width argument.
            var list = IEnumeratorExtensions.OrderBy<int[], string>(numberItems, x => x.ToSplitNumberString(((int)IEnumeratorExtensions.Max(Norms, y => (double)y.MaxValue)).ToString().Length, ","), null);
            //解析成表述字符串
            var zx = new List<string>(list.Count);
            // zx[j] collects the text of item j as each position is appended.
            for (int i = 0; i < list.Count; i++) {
                zx.Add("");
            }

            int a1 = IEnumeratorExtensions.Max(Norms, x => (double)x.MaxValue).ToString().Length;
            // Single-digit values are printed as they are. Wider values use a zero-padded D format
            // of the largest width, so 7 prints as "07" when a norm reaches 11.
            if (a1 == 1) {
                if (Group.Contains("任选")) {
                    for (int i = 0; i < StandardCount; i++) {
                        // In this 任选 branch every position looks up Norms[0].Map, while the other
                        // branches use each position's own Map.
                        var dict = Norms[0].Map;
                        for (int j = 0; j < list.Count; j++) {
                            string valueloop = list[j][i].ToString();
                            if (dict != null) {
                                // When a Map is present, TryGetValue replaces the default text. A
                                // key missing from the Map leaves valueloop null.
                                dict.TryGetValue(list[j][i], out valueloop);
                            }
                            zx[j] += (valueloop);
                            // ValueList is filled position by position: the first value of every
                            // item, then the second value of every item, and so on.
                            dmsm.ValueList.Add(valueloop);
                        }
                    }
                } else {
                    for (int i = 0; i < Norms.Count; i++) {
                        var dict = Norms[i].Map;
                        for (int j = 0; j < list.Count; j++) {
                            string valueloop = list[j][i].ToString();
                            if (dict != null) {
                                dict.TryGetValue(list[j][i], out valueloop);
                            }
                            zx[j] += (valueloop);
                            dmsm.ValueList.Add(valueloop);
                        }
                    }
                }
                dmsm.ActualValue = list;
                // PresentString and QunFaString carry the same text: the per-item strings joined
                // through ToSplitString with a space. For example, items [1,2,3] and [4,5,6] give
                // the zx entries "123" and "456".
                dmsm.PresentString = zx.ToSplitString(" ");
                dmsm.QunFaString = dmsm.PresentString;
            } else {
                var format = "D" + a1.ToString();
                // The loop bound is StandardCount for 任选 groups and the number of norms otherwise.
                for (int i = 0; i < (Group.Contains("任选") ? StandardCount : Norms.Count); i++) {
                    var dict = Norms[i].Map;
                    for (int j = 0; j < list.Count; j++) {
                        string valueloop = list[j][i].ToString(format);
                        if (dict != null) {
                            dict.TryGetValue(list[j][i], out valueloop);
                        }
                        zx[j] += (valueloop);
                        dmsm.ValueList.Add(valueloop);
                    }
                }

                dmsm.ActualValue = list;
                dmsm.PresentString = zx.ToSplitString(" ");
                dmsm.QunFaString = dmsm.PresentString;
            }

            return dmsm;
        }

        /// <summary>
        /// Decodes a mixed-radix item index into values with the same place values as GetDMSM, then
        /// applies the value rules. With three 0..9 positions, 204 becomes [2,0,4].
        /// </summary>
        private bool CheckInnerData(int nIndex) {
            if (Group.Contains("任选")) {
                var s = nIndex;
                var numberItem = new int[StandardCount];
                for (int j = 0; j < StandardCount; j++) {
                    var quan1 = 1;
                    for (int i = StandardCount - 1; i > j; i--) {
                        quan1 *= _dataMap[i].Count;
                    }
                    numberItem[j] = _dataMap[j][s / quan1];
                    s %= quan1;
                }
                return CheckInnerData(numberItem);
            }
            var ss = nIndex;
            var numberItems = new int[Norms.Count];
            for (int i = 0; i < Norms.Count; i++) {
                var quan = 1;
                for (int j = Norms.Count - 1; j > i; j--) {
                    quan *= _dataMap[j].Count;
                }
                numberItems[i] = _dataMap[i][ss / quan];
                ss %= quan;
            }
            return CheckInnerData(numberItems);
        }

        /// <summary>
        /// Only one rule applies, checked in this order. IsAscending requires strictly increasing
        /// values; otherwise IsDiff requires all values to differ; otherwise no value may appear in
        /// its position's FN list. Example: [1,3,3] fails the ascending and distinct rules but
        /// passes the FN rule when FN is empty.
        /// </summary>
        private bool CheckInnerData(int[] numberItem) {
            #region deafult Ascending1 Diff Norms

            if (this.IsAscending) {
                for (int i = 0; i < numberItem.Length; i++) {
                    if (i == 0) { continue; }
                    if (numberItem[i] <= numberItem[i - 1]) {
                        return false;
                    }
                }
                return true;
            }
            if (this.IsDiff) {
                var test = new List<int>();
                foreach (var item in numberItem) {
                    if (test.Contains(item)) {
                        return false;
                    } else {
                        test.Add(item);
                    }
                }
                return true;
            } else {
                for (int i = 0; i < numberItem.Length; i++) {
                    if (Norms[i].FN.Contains(numberItem[i])) {
                        return false;
                    }
                }
                return true;
            }
            #endregion
        }

        /// <summary>
        /// Concatenates the decimal text of each value with no separator, so [1,2,3] becomes "123".
        /// CheckDMSMCorrection uses it for the contiguous-run test.
        /// </summary>
        private String ArrayTransformString(int[] SafetyMeasure) {
            string Str = "";
            for (int i = 0; i < SafetyMeasure.Length; i++) {
                Str += SafetyMeasure[i].ToString();
            }
            return Str;
        }

        /// <summary>
        /// 检查定胆杀号正确性
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dmsm"></param>
        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm) {
            // The draw is evaluated through the same norm functions that GetDMSM uses, so items
            // and nValue are compared as norm values.
            int[] nValue = GetNormValue(data);
            ObjectResult result = new ObjectResult(0, null, null, null);
            // Expects ActualValue to be a List<int[]>. The as cast yields null for any other type.
            var list = dmsm.ActualValue as List<int[]>;

            #region  判断中奖

            int isFind = 0;
            // The loop stops at the first item that hits.
            foreach (var item in list) {
                if (isFind == 1) { break; }

                int isRight = 1;
                if (Group.Contains("任选")) {
                    // Match rules: 任选 with 组 in Name needs every item value somewhere among the
                    // draw values. Other 任选 plans need the item's digits as one contiguous run in
                    // the draw's digits, so [2,3,4] hits 12345 but [2,4] does not. Non-任选 with 组选
                    // needs membership only. Otherwise each position must equal the draw value at
                    // the same index.
                    if (Name.Contains("组")) {
                        for (int i = 0; i < item.Length; i++) {
                            if (!nValue.Contains(item[i])) {//判断错误
                                isRight = -1;
                                break;
                            }
                        }
                    } else {
                        if (!ArrayTransformString(nValue).Contains(ArrayTransformString(item))) {
                            isRight = -1;
                        }
                    }
                } else if (Name.Contains("组选")) {
                    for (int i = 0; i < item.Length; i++) {
                        if (!nValue.Contains(item[i])) {//判断错误
                            isRight = -1;
                            break;
                        }
                    }
                } else {
                    for (int i = 0; i < item.Length; i++) {
                        if (item[i] != nValue[i]) {
                            isRight = -1;
                            break;
                        }
                    }
                }
                if (isRight == 1) {
                    isFind = 1;
                }
            }
            #endregion
            // For DM, a hit gives int.MaxValue and a miss gives 0. For SM, where the numbers are
            // meant to be excluded, the two outcomes are swapped.
            result.Result = this.DSType == DMSMType.DM
                ? isFind == 1 ? int.MaxValue : 0
                : isFind == 1 ? 0 : int.MaxValue;

            // Data stores the draw as text. When the current lottery's number length is at most 1,
            // the values are joined with no separator. Otherwise each value is formatted to that
            // length and the values are separated by a space.
            result.Data = CoreApp.Current.CurrentLotteryInfo.NumberStringLen <= 1
                ? data.Data.ToSplitString("")
                : data.Data.Select(x => x.Value).ToSplitNumberString(
                    CoreApp.Current.CurrentLotteryInfo.NumberStringLen,
                    " "
                ).ToString();
            return result;
        }

        /// <summary>
        /// Builds a nested expression: each item becomes a 并 of 等于(norm name, value) terms, several
        /// items are wrapped in 或, and SM plans are wrapped in 不. Example with norms A and B and
        /// items [1,2] and [3,4]: 或(并(等于(A,1),等于(B,2)),并(等于(A,3),等于(B,4))).
        /// </summary>
        public string GetGroupExpression(DMSMObject dmsm) {
            var list = dmsm.ActualValue as List<int[]>;
            StringBuilder expBu = new StringBuilder();
            if (list.Count > 1) {
                expBu.Append("或(");
            }
            for (int i = 0; i < list.Count; i++) {
                expBu.Append("并(");
                if (Group.Contains("任选")) {
                    for (int j = 0; j < StandardCount; j++) {
                        expBu.Append("等于(").Append(Norms[j].Name).Append(",").Append(list[i][j]).Append("),");
                    }
                } else {
                    for (int j = 0; j < Norms.Count; j++) {
                        expBu.Append("等于(").Append(Norms[j].Name).Append(",").Append(list[i][j]).Append("),");
                    }
                }
                // Drops the comma after the last 等于 term before 并 is closed.
                expBu.Remove(expBu.Length - 1, 1);
                expBu.Append(")");
                expBu.Append(",");
            }
            // Drops the comma after the last 并. With an empty list the builder is empty and this
            // Remove throws, so at least one item is required.
            expBu.Remove(expBu.Length - 1, 1);
            if (list.Count > 1) {
                expBu.Append(")");
            }
            if (this.DSType == DMSMType.SM) {
                expBu.Insert(0, "不(");
                expBu.Append(")");
            }
            return expBu.ToString();
        }
        #endregion

        #region privates

        /// <summary>
        /// Takes a fresh set of base variables from the norm manager and compiles each norm's
        /// expression against them, with one dictionary shared by all compilations. It then builds
        /// _dataMap. The functions read these variables, which GetNormValue fills before each
        /// evaluation.
        /// </summary>
        private void Init() {
            //复制对应的变量
            _dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
            var dict = new Dictionary<string, NumberFunction>();
            //创建目标算法
            _functions = new NumberFunction[Norms.Count];
            for (int i = 0; i < Norms.Count; i++) {
                _functions[i] = NumberFunction.CreateFunction(CoreApp.Current.CurrentClient.NormManager.GetActualExpression(Norms[i]), _dataVaribles, null, dict);
            }
            _dataMap = new List<List<int>>(Norms.Count);
            for (int i = 0; i < Norms.Count; i++) {
                // Example: MinValue 0 and MaxValue 9 give [0,1,...,9]. Both bounds are truncated
                // to int.
                var s = new List<int>((int)(Norms[i].MaxValue - Norms[i].MinValue + 1));
                for (int j = (int)Norms[i].MinValue; j <= (int)Norms[i].MaxValue; j++) {
                    s.Add(j);
                }
                _dataMap.Add(s);
            }
        }

        /// <summary>
        /// Evaluates every norm for one draw. It initialises on first use, loads the draw into the
        /// shared variables and reads each function. It then resets the functions and clears the
        /// variables so the next draw starts with no cached results or leftover data.
        /// </summary>
        int[] GetNormValue(LotteryData data) {
            if (_functions == null) {
                Init();
            }

            //给变量赋值
            for (int i = 0; i < _dataVaribles.Length; i++) {
                // Variables are filled by index from data.Data, so the draw needs at least as many
                // entries as there are variables.
                _dataVaribles[i].Data = data.Data[i];
            }
            var value = new int[Norms.Count];
            //计算值
            for (int i = 0; i < _functions.Length; i++) {
                var v = _functions[i].GetData();
                // NaN becomes the norm's MinValue. Other values are truncated toward zero by the
                // cast, so 3.7 becomes 3 and -2.5 becomes -2.
                if (float.IsNaN(v)) {
                    v = this.Norms[i].MinValue;
                }
                value[i] = (int)v;
            }
            //重置函数计算结果
            foreach (var funcItem in _functions) {
                funcItem.ResetData();
            }
            //重置变量
            foreach (var varItem in _dataVaribles) {
                varItem.Data = null;
            }

            return value;
        }
        /// <summary>
        /// Reads _functions directly, so it works only after GetNormValue has run Init. Before
        /// that, _functions is null.
        /// </summary>
        public int getFunctionCount() {
            return this._functions.Length;
        }
        #endregion
    }
}
