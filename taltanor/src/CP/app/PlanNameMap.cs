namespace taltanor.CP.app
{
    /// <summary>
    /// 计划名称与群发时使用的名称
    /// </summary>
    public class PlanNameMap
    {
        public PlanNameMap(string name, string mapName)
        {
            Name = name;
            MapName = mapName;
        }

        /// <summary>
        /// 计划名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 群发名称
        /// </summary>
        public string MapName { get; set; }

        /// <summary>
        /// 保存格式"名称,群发名称"，由 PlanQunFaFormat.ResetPlanMapNames 读回
        /// </summary>
        public override string ToString()
        {
            return Name + "," + MapName;
        }
    }
}
