namespace taltanor.CP.core
{
    /// <summary>
    /// Kinds of global change passed to IPage.NotifyChangedGlobalInfo; the params array carries
    /// extra data per kind.
    /// </summary>
    public enum GlobalInfoType
    {
        /// <summary>
        /// 常规
        /// </summary>
        Common,
        /// <summary>
        /// 数据采集中心
        /// </summary>
        DataSourceChange,
        /// <summary>
        /// 定义规律集合
        /// </summary>
        NormsCollectionChange,
        /// <summary>
        /// 定义方案集合
        /// </summary>
        PlansCollectionChange,
        /// <summary>
        /// 数据分析中心报表集合
        /// </summary>
        ReportsCollectionChange,
        /// <summary>
        /// 云方案
        /// </summary>
        CloudPlanChange,
        /// <summary>
        /// 条件集合框
        /// </summary>
        TermPlanChange
    }
    /// <summary>
    /// Pages receive change notices through NotifyChangedGlobalInfo and act on them in
    /// ApplyChangedGlobalInfo, letting a frozen page defer the work.
    /// </summary>
    public interface IPage
    {
        bool IsFrozen { get; set; }
        void Release();
        void Reload();
        void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p);
        void ApplyChangedGlobalInfo();
    }

}
