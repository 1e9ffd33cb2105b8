/*
 * Turns either one data plan result or a batch of alarm records into group conditions for a given
 * play type. GetGroupConditionFromDataPlan first checks the plan's expression against the play
 * type. It then tries, in order: a single-norm condition, a number-group output condition for DS
 * and GS plans whose norms are all number norms, and a norm-group condition for DWDS plans that
 * choose every position. If none of these applies, it falls back to an extend condition built from
 * the raw expression. GetGroupConditionFromAlarmInfo builds one condition per group of alarms that
 * share an omission flag and a norm group. Norms that the play type does not allow are reported in
 * a shared, topmost message window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using taltanor.common;
using taltanor.CP.app;
using myDataTypeDefi;
using System.Windows.Controls;
using taltanor.CP.core;
using System.Windows;
using taltanor.myThemes;

namespace taltanor.CP.core
{
    public static class GroupConditionTransfer
    {
        /// <summary>
        /// Both fields are shared by every call. A null _mesWindow means the next message opens a
        /// new window and a new text block.
        /// </summary>
        private static CSWindow _mesWindow;
        private static TextBlock _mesTextBlock;

        /// <summary>
        /// The window is created only on the first message; later messages are appended to the same
        /// text block, each followed by a blank line, so several rejected items appear as one list.
        /// These are WPF objects held in static fields, so this has to run on the thread that
        /// created them.
        /// </summary>
        private static void ShowMesWindow(string mes)
        {
            if (_mesWindow == null)
            {
                _mesWindow = new CSWindow()
                {
                    Title = "与当前缩水组号玩法不匹配的条件",
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Width = 600,
                    Height = 300,
                    Topmost = true
                };
                // Clearing the field when the window closes makes the next message open a fresh
                // window instead of writing into one that is already closed.
                _mesWindow.Closed += new EventHandler(_mesWindow_Closed);


                _mesTextBlock = new TextBlock();
                ScrollViewer viewer = new ScrollViewer()
                { 
                    Margin   = new Thickness(10,38,10,10),
                    BorderThickness = new Thickness(0),
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                };
                viewer.Content = _mesTextBlock;
                _mesWindow.Content = viewer;

                _mesWindow.Show();
            }

            // This runs after the window is created, so the very first message also lands in the
            // new text block.
            _mesTextBlock.Text += mes + "\r\n\r\n";
        }

        private static void _mesWindow_Closed(object sender, EventArgs e)
        {
            _mesWindow = null;
        }

        /// <summary>
        /// With only one number group, that group is returned without checking norms. Otherwise the
        /// method maps each group's norm indexes to names through NumberInfos and returns the first
        /// group, in dictionary order, whose names contain every name in norms. It returns null if
        /// no group matches. Example: groups A={0,1,2} and B={3,4} with norms [name of 3, name of
        /// 4] give B. An empty norms list matches the first group.
        /// </summary>
        private static string GetGroupName(List<string> norms)
        {
            if (CoreApp.Current.CurrentLotteryInfo.NumberGroups.Count == 1)
            {
                return CoreApp.Current.CurrentLotteryInfo.NumberGroups.Keys.First();
            }

            foreach (var pair in CoreApp.Current.CurrentLotteryInfo.NumberGroups)
            {
                List<string> groupNormNameList = new List<string>(pair.Value.Count);

                foreach (var n in pair.Value)
                {
                    groupNormNameList.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[n].Name);
                }

                bool findSameGroup = true;
                foreach (var n in norms)
                {
                    if (!groupNormNameList.Contains(n))
                    {
                        findSameGroup = false;
                        break;
                    }
                }

                if (findSameGroup)
                {
                    return pair.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null in three cases: the play type rejects a norm in the expression (after a
        /// message in the shared window), a BasicNormPlan has no norm, or the final expression
        /// check fails (after a message box).
        /// </summary>
        public static IGroupCondition GetGroupConditionFromDataPlan(IDataPlan plan, DMSMObject data, LotteryPlayType playType, bool isPro)
        {
            // The plan's group expression is first resolved to its actual form, and that form is
            // what gets checked against the play type.
            string expression = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.
                GetActualExpression(plan.GetGroupExpression(data));
            var result = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.
                CheckExpForPlayType(expression, playType);

            // A Result of 0 means the play type does not allow a norm; Remarks names that norm.
            if (result.Result == 0)
            {
                ShowMesWindow("《" + plan.Name + "》计划数据包含了 “" + result.Remarks + "” 指标，但是 “" + playType.TypeName + "” 不允许 “" + result.Remarks + "” 指标。");
                return null;
            }

            

            // For a single-norm plan, a Self plan yields a 伪精确 condition and any other type yields
            // 包含. data.ActualValue is expected to be a List<int> of the plan's values.
            if (plan is BasicNormPlan)
            {
                var norm = (plan as BasicNormPlan).Norm;
                if (norm == null)
                {
                    return null;
                }

                return new DataGroupPart_NormCondition(norm, ConditionPresentType.Auto)
                {
                    ExpressionType = (plan.DSType == DMSMType.Self) ? ConditionType.伪精确 : ConditionType.包含,
                    Value =(data.ActualValue as List<int>).ToSplitString(",")
                };
            }

            // A DS plan is converted only when all of its norms are number norms. Otherwise the
            // code falls through to the DWDS and extend-condition checks below.
            if (plan is DSPlan)
            {
                //如果所有的组号指标都是数字指标里面的指标，那么就转化为组号条件
                var numberNormNames = CoreApp.Current.CurrentLotteryInfo.NumberInfos.Select(x => x.Name).ToList();
                DSPlan m = plan as DSPlan;
                bool canTransfer2GroupCondition = true;
                foreach (var n in m.Norms)
                {
                    if (!numberNormNames.Contains(n.Name))
                    {
                        canTransfer2GroupCondition = false;
                        break;
                    }
                }

                if (canTransfer2GroupCondition)    //可以转化为组号条件
                {
                    // normGroupName can be null when no number group holds all of the plan's
                    // norms.
                    string normGroupName = GetGroupName(m.Norms.Select(x => x.Name).ToList());

                    DataGroupPart_OutputCondition c = new DataGroupPart_OutputCondition(playType, normGroupName)
                    {
                        ConditionTitle = plan.Name,
                        Position = m.Norms.Select(x => x.Name).ToSplitString(" "),
                    };
                    List<int> value = data.ActualValue as List<int>;
                    // The values are formatted using the lottery's NumberStringLen and joined with
                    // commas.
                    c.Value = value.ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, ",");
                    if (plan.DSType != DMSMType.Self)
                    {
                        // A kill plan needs at least StandardCount norms outside the values, so at most
                        // Norms.Count - StandardCount of them may hit. Example: 2 of 3 gives "0,1".
                        c.HitCount = Enumerable.Range(0, m.Norms.Count - m.StandardCount + 1).ToSplitString(",");
                    }
                    else
                    {
                        // For a Self plan, the hit count ranges from StandardCount up to
                        // Norms.Count. Example: StandardCount 2 with 3 norms gives "2,3" once the
                        // trailing comma is removed.
                        StringBuilder sb = new StringBuilder();
                        for (int i = m.StandardCount; i <= m.Norms.Count; i++)
                        {
                            sb.Append(i).Append(",");
                        }

                        sb.Remove(sb.Length - 1, 1);
                        c.HitCount = sb.ToString();
                    }
                    return c;
                }
            }

            // A GS plan follows the same rule: it is converted only when all of its norms are
            // number norms.
            if (plan is GSPlan)
            {
                //如果所有的组号指标都是数字指标里面的指标，那么就转化为组号条件
                var numberNormNames = CoreApp.Current.CurrentLotteryInfo.NumberInfos.Select(x => x.Name).ToList();
                GSPlan m = plan as GSPlan;
                bool canTransfer2GroupCondition = true;
                foreach (var n in m.Norms)
                {
                    if (!numberNormNames.Contains(n.Name))
                    {
                        canTransfer2GroupCondition = false;
                        break;
                    }
                }

                if (canTransfer2GroupCondition)    //可以转化为组号条件
                {
                    string normGroupName = GetGroupName(m.Norms.Select(x => x.Name).ToList());

                    DataGroupPart_OutputCondition c = new DataGroupPart_OutputCondition(playType, normGroupName)
                    {
                        ConditionTitle = plan.Name,
                        Position = m.Norms.Select(x => x.Name).ToSplitString(" "),
                    };
                    List<int> value = data.ActualValue as List<int>;
                    c.Value = value.ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, ",");
                    if (plan.DSType != DMSMType.Self)
                    {
                        // A kill GS plan drops only the numbers where every norm hits.
                        c.HitCount = Enumerable.Range(0, m.Norms.Count).ToSplitString(",");
                    }
                    else
                    {
                        // A Self GS plan needs every norm to hit, so 3 norms give "3". The kill
                        // branch above, with 3 norms, gives "0,1,2".
                        c.HitCount = m.Norms.Count.ToString();
                    }
                    return c;
                }
            }

            // Only a DWDS plan whose StandardCount equals its norm count is converted here. Any
            // other DWDS plan falls through to the extend condition.
            if (plan is DWDSPlan)
            {
                DWDSPlan m = plan as DWDSPlan;
                if (m.StandardCount == m.Norms.Count)    //多位定胆定数计划，且所有定位都有选号
                {
                    DWDSPlan dwdsPlan = plan as DWDSPlan;
                    DataGroupPart_NormGroupCondition normGroupCondition = new DataGroupPart_NormGroupCondition(playType);
                    normGroupCondition.ConditionTitle = plan.Name;
                    normGroupCondition.GroupLuoJi = 1;
                    // The plan's DSType is written, as its integer value, into the ExpressionType
                    // of every norm condition.
                    int condition = (int)plan.DSType;

                    // Without isPro, the resulting condition is made read-only.
                    if (!isPro)
                    {
                        normGroupCondition.CanConditionEdit = false;
                    }

                    // Builds one Norm_Condition per norm, which LoadXml then reads.
                    // data.ActualValue must be a List<List<int>> with one value list per norm, in
                    // the same order as Norms, because index i pairs each norm with its list.
                    XElement xe = new XElement("NormGroupCondition");
                    var listActVal = data.ActualValue as List<List<int>>;
                    int i = 0;
                    foreach (var norm in dwdsPlan.Norms)
                    {
                        xe.Add(new XElement("Norm_Condition", new XAttribute("Norm", norm.Name), new XAttribute("ExpressionType", condition.ToString()),
                           new XAttribute("Value", listActVal[i].ToSplitString(","))));
                        i++;
                    }

                    normGroupCondition.LoadXml(xe);
                    return normGroupCondition;
                }
            }
            


            // Fallback: the raw group expression is checked with CheckNormCode. Only a 计算出指标
            // result is accepted, and in that case Data carries the names of the norms the
            // expression depends on.
            string groupName = plan.GetGroupExpression(data);
            string title = plan.Name;
            var checkResult = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager
                .CheckNormCode(groupName);
            if (checkResult.Result == taltanor.CP.app.ResultCode.计算出指标)
            {
                var dependencyArray = checkResult.Data as List<string>;
                var c = new DataGroupPart_ExtendCondition(playType)
                {
                    ConditionTitle = title,
                    Value = groupName,
                    DependencyNormNames = dependencyArray
                };

                if (!isPro)
                {
                    c.CanConditionEdit = false;
                }

                return c;
            }
            
            // On any other result, a message box shows Data's text if present, otherwise Remarks,
            // with Remarks as its title.
            CSMessageBox.Show(checkResult.Data != null ? checkResult.Data.ToString() : checkResult.Remarks, checkResult.Remarks);
            return null;
        }

        /// <summary>
        /// Groups alarms first by IsYiLou and then by norm group name. The first alarm in each
        /// group stands for that group's norm list, and every accepted group adds exactly one
        /// condition. Returns an empty list when alarmInfos is empty or every group is rejected.
        /// </summary>
        public static List<IGroupCondition> GetGroupConditionFromAlarmInfo(List<AlarmInfo> alarmInfos, LotteryPlayType playType, bool isPro)
        {
            List<IGroupCondition> groupConditions = new List<IGroupCondition>();
            #region

            foreach (var yilouGroups in alarmInfos.GroupBy(x => x.IsYiLou))
            {
                foreach (var normGroups in yilouGroups.GroupBy(x => x.NormInfo.GroupName))
                {
                    var alarms = normGroups.ToList();
                    var mostSimpleAlarm = alarms[0];


                    bool allNormCanTransfer2PlanType = true;
                    // Every rejected norm in the group is reported, not only the first one; after
                    // that the whole group is skipped.
                    foreach (var norm in mostSimpleAlarm.NormInfo.Norms)
                    {
                        ResultBase analyResult = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.
                            CheckNormForPlayType(norm, playType);
                        if (analyResult.Result == 0)
                        {
                            allNormCanTransfer2PlanType = false;
                            ShowMesWindow("《" + normGroups.Key + "》数据包含了 “" + analyResult.Remarks + "” 指标，但是 “" + playType.TypeName + "” 不允许 “" + analyResult.Remarks + "” 指标。");
                        }
                    }

                    if (!allNormCanTransfer2PlanType)
                    {
                        continue;
                    }

                    var alarmItem = mostSimpleAlarm;
                    // For a single norm, the alarm numbers are formatted to the digit count of
                    // norm.MaxValue. Example: MaxValue 33 gives width 2.
                    if (alarmItem.NormInfo.Norms.Count == 1)  //如果只有一个指标，那么就可以转换成指标条件
                    {
                        //转换成指标条件
                        var norm = alarmItem.NormInfo.Norms[0];
                        var c = new DataGroupPart_NormCondition(norm, ConditionPresentType.Auto)
                        {
                            ExpressionType = alarmItem.IsYiLou ? ConditionType.伪精确 : ConditionType.包含,
                            Value = alarms.Select(x => x.Number).ToSplitNumberString(norm.MaxValue.ToString().Length, ",")
                        };

                        groupConditions.Add(c);
                    }
                    else
                    {
                        // With several norms, an output condition is built with an empty group
                        // name, and its title marks whether it comes from omission alarms or
                        // streak alarms.
                        var c = new DataGroupPart_OutputCondition(playType, "")
                        {
                            ConditionTitle = alarmItem.NormInfo.GroupName + (alarmItem.IsYiLou ? "遗漏定码" : "连出杀码"),
                            Position = alarmItem.NormInfo.Norms.Select(x => x.Name).ToSplitString(" "),
                            Value = alarms.Select(x => (int)x.Number).ToList().ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, ",")
                        };

                        // Omission alarms accept any hit count from 1 up to the number of norms;
                        // for example, 3 norms give "1,2,3". Streak alarms use "0", meaning no
                        // norm may hit.
                        if (alarmItem.IsYiLou)
                        {
                            StringBuilder sb = new StringBuilder();
                            for (int i = 1; i <= alarmItem.NormInfo.Norms.Count; i++)
                            {
                                sb.Append(i).Append(",");
                            }
                            sb.Remove(sb.Length - 1, 1);
                            c.HitCount = sb.ToString();
                            
                        }
                        else
                        {
                            c.HitCount = "0";
                        }
                        

                        groupConditions.Add(c);
                    }



                    


                }
            }


            #endregion

            return groupConditions;
        }


    }
}
