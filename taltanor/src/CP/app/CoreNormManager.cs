/*
 * Loads the norm configuration once, at construction: maps, group order, position variables,
 * norms, play types, custom plan builders and plans. It then merges the user's extension file
 * (custom norms, custom plans and bonuses) over that configuration. A norm expression may name
 * other norms, and ExpandExpression replaces those names recursively until only variables and
 * function calls remain. The play-type check and the code check both build on this expansion. The
 * save and delete methods first validate, then edit the in-memory extension XML and write the
 * whole file. Only after a successful write do they update the in-memory lists and raise the
 * matching event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.DataEngine;
using taltanor.Models;

namespace taltanor.CP.app
{
    /// <summary>
    /// 指标管理器：读取指标配置（指标及映射、玩法、计划、自定义计划类型、分组顺序），
    /// 创建计划对象，并把用户的自定义计划与奖金保存在用户的扩展配置文件中
    /// </summary>
    public class CoreNormManager
    {
        #region 字段

        /// <summary>
        /// The position of a name in this list is the number index. CheckExpForPlayType compares
        /// that index with LotteryPlayType.NumberIndexs, and NewBasicNormVariables keeps the same
        /// order.
        /// </summary>
        private List<string> _variableNames;
        /// <summary>
        /// Holds the system norms from the configuration followed by the custom norms from the
        /// extension file. Lookups by name return the first match.
        /// </summary>
        private List<LotteryDataNorm> _norms;
        private List<IDataPlan> _plans;
        private List<CustomPlanBuilder> _customPlanBuilders;
        private string _extendNormXmlPath;
        /// <summary>
        /// An in-memory copy of the user file. Edits go here first, and SaveExtendConfig writes the
        /// whole element back to _extendNormXmlPath.
        /// </summary>
        private XElement _extendConfig;

        #endregion

        #region 属性与事件

        /// <summary>
        /// 分组的显示顺序
        /// </summary>
        public static Dictionary<string, int> GroupIndex { get; private set; } = new Dictionary<string, int>();

        /// <summary>
        /// 彩种的所有玩法
        /// </summary>
        public List<LotteryPlayType> PlayTypes { get; private set; }

        /// <summary>
        /// These events are raised only after the extension file has been written successfully.
        /// ReportsCollectionChanged is never raised in this class.
        /// </summary>
        public event EventHandler NormsCollectionChanged;
        public event EventHandler PlansCollectionChanged;
        public event EventHandler ReportsCollectionChanged;

        #endregion

        /// <summary>
        /// 根据指标配置和用户扩展配置文件初始化指标管理器
        /// </summary>
        /// <param name="normConfigXml">指标配置的XML文本</param>
        /// <param name="clientExtendNormXmlPath">用户扩展配置文件（自定义计划、奖金）的路径，文件可以不存在</param>
        public CoreNormManager(string normConfigXml, string clientExtendNormXmlPath)
        {
            XElement config = XElement.Parse(normConfigXml);
            _extendNormXmlPath = clientExtendNormXmlPath;
            // When the file is missing, the method starts from an empty NormConfig root.
            // ExtendElement below then adds empty Norms, Plans and Bonuses nodes to it, which are
            // written on the first save.
            _extendConfig = File.Exists(clientExtendNormXmlPath) ? XElement.Load(clientExtendNormXmlPath) : new XElement("NormConfig");

            // The maps and system map names are loaded onto LotteryDataNorm before any norm is
            // built from XML below.
            LotteryDataNorm.LoadMaps(config.Element("Maps"));
            LotteryDataNorm.LoadSysMapNames(config.Element("Maps").Elements("Map").Select(x => x.Attribute("Name").Value));
            // GroupIndex is static, so building a second manager replaces the group order that
            // every caller sees.
            GroupIndex = new Dictionary<string, int>();
            foreach (XElement e in config.Element("Groups").Elements("Group"))
            {
                // Each group's value is its position in document order, for example 0, 1, 2. A
                // duplicate group name makes Dictionary.Add throw.
                GroupIndex.Add(e.Attribute("Name").Value, GroupIndex.Count);
            }

            _variableNames = config.Element("Variables").Elements("Variable").Select(x => x.Attribute("Name").Value).ToList();
            _norms = config.Element("Norms").Elements("Norm").Select(x => new LotteryDataNorm(x)).ToList();
            // An extension norm whose name already exists in the list is skipped, so a system norm
            // keeps priority over a custom norm of the same name.
            _norms.AddRange(ExtendElement("Norms").Elements("Norm").Select(x => new LotteryDataNorm(x)).Where(x => GetNorm(x.Name) == null));
            PlayTypes = config.Element("PlayTypes").Elements("PlayType").Select(x => new LotteryPlayType(
                x.Attribute("Name").Value,
                x.Attribute("NumberIndexs").Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => Convert.ToInt32(n)),
                x.Attribute("BeCombination") != null && Convert.ToBoolean(x.Attribute("BeCombination").Value))).ToList();
            _customPlanBuilders = config.Element("CustomPlanBuilders").Elements("CustomPlanBuilder").Select(x => new CustomPlanBuilder(x)).ToList();

            _plans = new List<IDataPlan>();
            // System plans are created first and custom plans from the extension file after them.
            // Any plan that names an unknown norm makes CreatePlan throw, and the constructor
            // fails with it.
            foreach (XElement e in config.Element("Plans").Elements("Plan"))
            {
                _plans.Add(CreatePlan(e));
            }
            foreach (XElement e in ExtendElement("Plans").Elements("Plan"))
            {
                _plans.Add(CreatePlan(e));
            }
            // 用户保存过的奖金覆盖程序的默认奖金，计划验证等处读取 CoreApp.Bonus
            foreach (XElement e in ExtendElement("Bonuses").Elements("Bonus"))
            {
                CoreApp.Current.Bonus[e.Attribute("Name").Value] = (double)e.Attribute("Value");
            }
        }

        #region 指标、计划、报表

        /// <summary>
        /// 按计划配置的Type创建计划对象，Norms为逗号分隔的指标名称
        /// </summary>
        private IDataPlan CreatePlan(XElement config)
        {
            // Enum.Parse throws when the Type attribute is not a PlanType member name.
            PlanType type = (PlanType)Enum.Parse(typeof(PlanType), config.Attribute("Type").Value);
            XAttribute attr = config.Attribute("Norms");
            List<LotteryDataNorm> norms = new List<LotteryDataNorm>();
            if (attr != null)
            {
                foreach (string name in attr.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    LotteryDataNorm norm = GetNorm(name);
                    if (norm == null)
                    {
                        // The message carries the plan name and the missing norm name.
                        // SaveCustomPlan turns this exception into a failure result.
                        throw new Exception("计划“" + config.Attribute("Name").Value + "”使用了不存在的指标：" + name);
                    }
                    norms.Add(norm);
                }
            }

            IDataPlan plan;
            switch (type)
            {
                // The single-norm plan types take the first listed norm and ignore any others.
                // They need at least one name in Norms.
                case PlanType.BasicNormPlan: plan = new BasicNormPlan(norms[0]); break;
                case PlanType.DSPlan: plan = new DSPlan(norms); break;
                case PlanType.DWDSPlan: plan = new DWDSPlan(norms); break;
                case PlanType.GSPlan: plan = new GSPlan(norms); break;
                // ExtendNormPlan is built from the whole config element, so it returns here
                // without the LoadXml call that the other types get.
                case PlanType.ExtendNormPlan: return new ExtendNormPlan(config, norms);
                case PlanType.LXDSPlan: plan = new LXDSPlan(norms); break;
                case PlanType.JXPlan: plan = new JXPlan(norms); break;
                // MCPlan and Extend_QHPlan take no norms. The XML attributes, such as KeyNumbers
                // for MCPlan, reach them through LoadXml below.
                case PlanType.MCPlan: plan = new MCPlan(); break;
                case PlanType.Extend_QHPlan: plan = new Extend_QHPlan(); break;
                case PlanType.Extend_LSHZPlan: plan = new Extend_LSHZPlan(norms[0]); break;
                case PlanType.Extend_YLHZPlan: plan = new Extend_YLHZPlan(norms[0]); break;
                case PlanType.Extend_SQZYPlan: plan = new Extend_SQZYPlan(norms[0]); break;
                case PlanType.Extend_DXPlan: plan = new Extend_DXPlan(norms); break;
                case PlanType.Extend_HZRDDXPlan: plan = new Extend_HZRDDXPlan(norms); break;
                case PlanType.Extend_YLHZDSPlan: plan = new Extend_YLHZDSPlan(norms[0]); break;
                default: throw new NotSupportedException("不支持的计划类型：" + type);
            }
            // Lets each plan read its remaining attributes from the same element once its
            // constructor has received the norms.
            plan.LoadXml(config);
            return plan;
        }

        /// <summary>
        /// 获取指定名称的指标，没有时返回null
        /// </summary>
        public LotteryDataNorm GetNorm(string name)
        {
            // The match is exact and case-sensitive on the name.
            return _norms.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// 获取按分组顺序排好的指标列表
        /// </summary>
        public List<LotteryDataNorm> GetDataNormList()
        {
            return _norms.OrderBy(x => x, NormComparer.Default).ToList();
        }

        /// <summary>
        /// 获取按分组顺序排好的计划列表
        /// </summary>
        public List<IDataPlan> GetDataPlanList()
        {
            return _plans.OrderBy(x => x, PlanComparer.Default).ToList();
        }

        /// <summary>
        /// 获取所有自定义计划的类型
        /// </summary>
        public IEnumerable<CustomPlanBuilder> GetAllCustomPlanBuilders()
        {
            return _customPlanBuilders;
        }

        /// <summary>
        /// 获取所有指标的名称与表达式，供表达式中引用指标
        /// </summary>
        public Dictionary<string, string> GetAllNormMetaData()
        {
            // ToDictionary throws if two norms in the list share a name.
            return _norms.ToDictionary(x => x.Name, x => x.Expression);
        }

        /// <summary>
        /// 新建每期数据各号码位置的变量，顺序与每期号码的顺序相同
        /// </summary>
        public DataVariable[] NewBasicNormVariables()
        {
            // Each call creates new DataVariable objects, so callers do not share variable state.
            return _variableNames.Select(x => new DataVariable(x)).ToArray();
        }

        #endregion

        #region 表达式

        /// <summary>
        /// 获取指标只含变量与函数的表达式
        /// </summary>
        public string GetActualExpression(LotteryDataNorm norm)
        {
            return GetActualExpression(norm.Expression);
        }

        /// <summary>
        /// 把表达式中引用的指标逐层替换为指标的表达式，得到只含变量与函数的表达式
        /// </summary>
        public string GetActualExpression(string expression)
        {
            // Fresh path and usedNorms lists are passed in. The path starts empty, so the
            // outermost call records its direct references, which this overload then discards.
            return ExpandExpression(expression, new List<string>(), new List<string>());
        }

        /// <summary>
        /// 展开表达式；path为正在展开的指标（用于发现循环引用），usedNorms收集直接引用的指标
        /// </summary>
        private string ExpandExpression(string expression, List<string> path, List<string> usedNorms)
        {
            // Takes one step for each trimmed expression. A bare variable is returned as it is. A
            // bare norm name is replaced by its own expanded expression. A call "f(a,b)" is split
            // into arguments, and each argument is expanded in turn.
            expression = expression.Trim();
            if (!_variableNames.Contains(expression))
            {
                LotteryDataNorm norm = GetNorm(expression);
                if (norm != null)
                {
                    // path holds the norms whose expressions are being expanded right now. Meeting
                    // one of them again means A refers, directly or through others, back to A.
                    if (path.Contains(norm.Name))
                    {
                        throw new DataEngineException("指标循环引用：" + norm.Name);
                    }
                    // A name is recorded only when path is empty, that is, when it appears in the
                    // outermost expression. Norms reached through another norm are not collected.
                    if (path.Count == 0 && !usedNorms.Contains(norm.Name))
                    {
                        usedNorms.Add(norm.Name);
                    }
                    path.Add(norm.Name);
                    string result = ExpandExpression(norm.Expression, path, usedNorms);
                    // The name is removed after the recursion returns, so the same norm may appear
                    // again in a sibling argument without being taken for a cycle.
                    path.Remove(norm.Name);
                    return result;
                }
            }
            int pbegin = expression.IndexOf("(");
            // Text with no "(", with "(" at index 0, or not ending in ")" is treated as a single
            // token and returned unchanged.
            if (pbegin <= 0 || !expression.EndsWith(")"))
            {
                return expression;
            }
            // 按最外层的逗号拆分参数
            List<string> parameters = new List<string>();
            // Splits the argument list at commas that sit outside nested parentheses. For example,
            // "f(g(a,b),c)" gives the arguments "g(a,b)" and "c".
            int depth = 0;
            int begin = pbegin + 1;
            for (int i = begin; i < expression.Length - 1; i++)
            {
                if (expression[i] == '(') depth++;
                else if (expression[i] == ')') depth--;
                else if (expression[i] == ',' && depth == 0)
                {
                    parameters.Add(expression.Substring(begin, i - begin));
                    begin = i + 1;
                }
            }
            // The last argument runs up to the final ")". An empty list such as "f()" yields one
            // empty argument.
            parameters.Add(expression.Substring(begin, expression.Length - 1 - begin));
            // Example: with variables v0 and v1, norm A = "max(B,v1)" and norm B = "v0", expanding
            // "A" gives "max(v0,v1)". Only A lands in usedNorms.
            return expression.Substring(0, pbegin) + "(" + parameters.Select(x => ExpandExpression(x, path, usedNorms)).ToSplitString(",") + ")";
        }

        /// <summary>
        /// 检查表达式是否只用到玩法包含的号码位置；不允许时Result为0，Remarks为不允许的号码位置
        /// </summary>
        public ObjectResult CheckExpForPlayType(string expression, LotteryPlayType playType)
        {
            // Splitting at "(", ")" and "," turns function names into tokens as well. Those names
            // do not match a variable, so they are ignored.
            foreach (string token in GetActualExpression(expression).Split(new char[] { '(', ')', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = token.Trim();
                // An indexed reference such as "v0[1]" is checked by its base name "v0".
                if (name.IndexOf("[") > 0)
                {
                    name = name.Substring(0, name.IndexOf("["));
                }
                int index = _variableNames.IndexOf(name);
                // Example: with variables v0, v1 and v2 and NumberIndexs {1, 2}, "f(v0[1],v2)"
                // fails on v0 (index 0). The result then has Result 0 and carries "v0".
                if (index != -1 && !playType.NumberIndexs.Contains(index))
                {
                    return new ObjectResult(0, null, name);
                }
            }
            return new ObjectResult(1);
        }

        /// <summary>
        /// 检查指标是否可用于玩法；不允许时Result为0，Remarks为指标名称
        /// </summary>
        public ResultBase CheckNormForPlayType(LotteryDataNorm norm, LotteryPlayType playType)
        {
            // The norm's expression is expanded here, and CheckExpForPlayType expands it once
            // more. The fully expanded text is unchanged by the second pass.
            ObjectResult result = CheckExpForPlayType(GetActualExpression(norm), playType);
            return new ResultBase() { Result = result.Result, Remarks = result.Result == 0 ? norm.Name : null };
        }

        /// <summary>
        /// 检查指标代码能否计算；可以时Result为ResultCode.计算出指标，Data为代码直接引用的指标名称列表，
        /// 否则Data为错误信息
        /// </summary>
        public ObjectResult CheckNormCode(string code)
        {
            try
            {
                // The path starts empty, so usedNorms collects exactly the norms written directly
                // in the code. SaveCustomNorm stores them as DependencyNormNames.
                List<string> usedNorms = new List<string>();
                string expression = ExpandExpression(code, new List<string>(), usedNorms);
                // The expanded text is compiled against a new set of position variables only to
                // check that it can be computed. The function produced is not kept.
                NumberFunction.CreateFunction(expression, NewBasicNormVariables(), null);
                return new ObjectResult(ResultCode.计算出指标, usedNorms);
            }
            catch (DataEngineException e)
            {
                // The stack error text goes into Data and the short label into Remarks.
                // SaveCustomNorm joins the two to build its message.
                return new ObjectResult(ResultCode.表达式错误, e.GetStackErrorInfo(), "指标代码错误");
            }
            catch (ArgumentOutOfRangeException)
            {
                // 如“万位,千位[1]”：引用的位置写法不能解析
                return new ObjectResult(ResultCode.表达式错误, "错误元数据：" + code, "指标代码错误");
            }
        }

        #endregion

        #region 自定义计划

        /// <summary>
        /// 获取用户扩展配置中的节点，没有时新建
        /// </summary>
        private XElement ExtendElement(string name)
        {
            // A missing node is created and attached to _extendConfig, so later edits to it are
            // included when the file is saved.
            XElement e = _extendConfig.Element(name);
            if (e == null)
            {
                e = new XElement(name);
                _extendConfig.Add(e);
            }
            return e;
        }

        /// <summary>
        /// 保存用户扩展配置文件
        /// </summary>
        private ObjectResult SaveExtendConfig()
        {
            try
            {
                FileSystem.CreateFileFolder(_extendNormXmlPath);
                _extendConfig.Save(_extendNormXmlPath);
                // Here 0 means success and 1 means failure with the message in Remarks. This is
                // the reverse of CheckExpForPlayType's convention.
                return new ObjectResult(0);
            }
            catch (Exception e)
            {
                return new ObjectResult(1, null, "保存失败：" + e.Message);
            }
        }

        /// <summary>
        /// 保存自定义计划，同名的自定义计划被替换；成功时Result为0，Data为新计划
        /// </summary>
        /// <param name="keyDatas">选择的数据位置：指标名称，名次计划为号码</param>
        public ObjectResult SaveCustomPlan(string name, PlanType planType, DMSMType dmType, List<string> keyDatas, string remarks)
        {
            IDataPlan old = _plans.FirstOrDefault(x => x.Name == name);
            // A name held by a system plan is refused. A name held by a custom plan is replaced.
            if (old != null && old.Group != CustomPlanBuilder.GROUP)
            {
                return new ObjectResult(1, null, "此计划名称已被系统预置计划占用，请另外设置名称。");
            }
            XElement config = new XElement("Plan",
                new XAttribute("Type", planType.ToString()),
                new XAttribute("Name", name),
                new XAttribute("Group", CustomPlanBuilder.GROUP),
                new XAttribute("DSType", (int)dmType),
                new XAttribute("Description", remarks ?? ""),
                new XAttribute(planType == PlanType.MCPlan ? "KeyNumbers" : "Norms", keyDatas.ToSplitString(",")));
            IDataPlan plan;
            try
            {
                // The plan is created before anything is written, so an invalid plan type or
                // unknown norm name never reaches the file.
                plan = CreatePlan(config);
            }
            catch (Exception e)
            {
                return new ObjectResult(1, null, e.Message);
            }

            XElement plans = ExtendElement("Plans");
            // Removing the old element before adding the new one keeps one element per name.
            plans.Elements("Plan").Where(x => x.Attribute("Name").Value == name).Remove();
            plans.Add(config);
            ObjectResult result = SaveExtendConfig();
            if (result.Result != 0)
            {
                return result;
            }
            // When old is null (a new name), List.Remove just returns false.
            _plans.Remove(old);
            _plans.Add(plan);
            if (PlansCollectionChanged != null)
                PlansCollectionChanged(this, EventArgs.Empty);
            return new ObjectResult(0, plan);
        }

        /// <summary>
        /// 删除自定义计划；成功时Result为0
        /// </summary>
        public ObjectResult DeleteCustomPlan(IDataPlan plan)
        {
            // Only plans in the custom group can be deleted.
            if (plan.Group != CustomPlanBuilder.GROUP)
            {
                return new ObjectResult(1, null, "系统预置计划不能删除。");
            }
            // Every element with this name is removed from the file.
            ExtendElement("Plans").Elements("Plan").Where(x => x.Attribute("Name").Value == plan.Name).Remove();
            ObjectResult result = SaveExtendConfig();
            if (result.Result != 0)
            {
                return result;
            }
            _plans.Remove(plan);
            if (PlansCollectionChanged != null)
                PlansCollectionChanged(this, EventArgs.Empty);
            return result;
        }

        #endregion

        #region 自定义指标

        /// <summary>
        /// 保存自定义指标，同名的自定义指标被替换；指标代码须能计算且不能循环引用。成功时Result为0，Data为新指标
        /// </summary>
        public ObjectResult SaveCustomNorm(LotteryDataNorm norm)
        {
            LotteryDataNorm old = GetNorm(norm.Name);
            // The name must match neither a system norm nor a position variable. Either clash
            // would change how ExpandExpression resolves that name.
            if ((old != null && old.Group != LotteryDataNorm.CUSTOMGROUP) || _variableNames.Contains(norm.Name))
            {
                return new ObjectResult(1, null, "此指标名称已被系统预置指标占用，请另外设置名称。");
            }
            // CheckNormCode validates that the code can be computed and also supplies the list of
            // direct references used below.
            ObjectResult check = CheckNormCode(norm.Expression);
            if (check.Result != ResultCode.计算出指标)
            {
                return new ObjectResult(1, null, check.Remarks + "：" + check.Data);
            }
            try
            {
                // 从本指标开始展开，引用回本指标时报循环引用
                ExpandExpression(norm.Expression, new List<string>() { norm.Name }, new List<string>());
            }
            catch (DataEngineException e)
            {
                return new ObjectResult(1, null, e.GetStackErrorInfo());
            }
            norm.Group = LotteryDataNorm.CUSTOMGROUP;
            // Mutates the caller's object. DeleteCustomNorm reads these names to refuse deleting a
            // norm that others use.
            norm.DependencyNormNames = (List<string>)check.Data;

            XElement norms = ExtendElement("Norms");
            norms.Elements("Norm").Where(x => x.Attribute("Name").Value == norm.Name).Remove();
            norms.Add(norm.ToXml());
            ObjectResult result = SaveExtendConfig();
            if (result.Result != 0)
            {
                return result;
            }
            // When old is null (a new name), Remove just returns false. Otherwise the old object
            // is swapped for the new one.
            _norms.Remove(old);
            _norms.Add(norm);
            if (NormsCollectionChanged != null)
                NormsCollectionChanged(this, EventArgs.Empty);
            return new ObjectResult(0, norm);
        }

        /// <summary>
        /// 删除自定义指标；被其他指标或自定义计划使用时不能删除。成功时Result为0
        /// </summary>
        public ObjectResult DeleteCustomNorm(LotteryDataNorm norm)
        {
            if (norm.Group != LotteryDataNorm.CUSTOMGROUP)
            {
                return new ObjectResult(1, null, "系统预置指标不能删除。");
            }
            // Only direct references are checked, through DependencyNormNames and through the
            // Norms attribute of saved custom plans. Dependents are checked before plans.
            LotteryDataNorm user = _norms.FirstOrDefault(x => x.DependencyNormNames != null && x.DependencyNormNames.Contains(norm.Name));
            XElement plan = ExtendElement("Plans").Elements("Plan").FirstOrDefault(x => x.Attribute("Norms") != null && x.Attribute("Norms").Value.Split(',').Contains(norm.Name));
            if (user != null || plan != null)
            {
                // When both a dependent norm and a plan exist, the message names the norm.
                return new ObjectResult(1, null, "此指标正被" + (user != null ? "指标“" + user.Name : "计划“" + plan.Attribute("Name").Value) + "”使用，不能删除。");
            }
            ExtendElement("Norms").Elements("Norm").Where(x => x.Attribute("Name").Value == norm.Name).Remove();
            ObjectResult result = SaveExtendConfig();
            if (result.Result != 0)
            {
                return result;
            }
            _norms.Remove(norm);
            if (NormsCollectionChanged != null)
                NormsCollectionChanged(this, EventArgs.Empty);
            return result;
        }

        #endregion

        #region 奖金

        /// <summary>
        /// 获取各玩法的奖金，用户保存过的奖金优先
        /// </summary>
        public IEnumerable<BonuModel> GetBonus()
        {
            XElement bonuses = ExtendElement("Bonuses");
            List<BonuModel> list = new List<BonuModel>();
            // Lists only the keys present in CoreApp.Current.Bonus. For each key, a saved value in
            // the extension file takes priority.
            foreach (KeyValuePair<string, double> pair in CoreApp.Current.Bonus)
            {
                XElement saved = bonuses.Elements("Bonus").FirstOrDefault(x => x.Attribute("Name").Value == pair.Key);
                list.Add(new BonuModel() { Name = pair.Key, Value = saved != null ? (double)saved.Attribute("Value") : pair.Value });
            }
            return list;
        }

        /// <summary>
        /// 保存一个玩法的奖金
        /// </summary>
        public void SaveBonus(BonuModel model)
        {
            // The value is updated in memory before the write. The save result is not returned.
            CoreApp.Current.Bonus[model.Name] = model.Value;
            XElement bonuses = ExtendElement("Bonuses");
            bonuses.Elements("Bonus").Where(x => x.Attribute("Name").Value == model.Name).Remove();
            bonuses.Add(new XElement("Bonus", new XAttribute("Name", model.Name), new XAttribute("Value", model.Value)));
            SaveExtendConfig();
        }

        #endregion
    }
}
