namespace taltanor.CP.core
{
    /// <summary>
    /// State passed to DataGroupPart_NormCondition.UpdateUIState; NormGroup is the compact look
    /// of a part inside a norm group condition.
    /// </summary>
    public enum NormUIState
    {
        Normal,
        NormGroup
    }
}
