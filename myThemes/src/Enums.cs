namespace taltanor.myThemes
{
    /// <summary>
    /// MesTipBar 的打开状态
    /// </summary>
    public enum OpenState
    {
        Closed, Open, OpenMode, DetailOpen, DetailOpenMode
    }

    /// <summary>
    /// 标签头滚动方式
    /// </summary>
    public enum ScrollItemType
    {
        Current, Next, Prev, First, Last
    }
}
