/*
 * Names sixteen plan kinds. Values run implicitly from zero, so BasicNormPlan is the default and
 * reordering members shifts their numbers.
 */
namespace taltanor.CP.app
{
    public enum PlanType
    {
        BasicNormPlan,
        DSPlan,
        DWDSPlan,
        GSPlan,
        ExtendNormPlan,
        LXDSPlan,
        JXPlan,
        MCPlan,
        Extend_QHPlan,
        Extend_LSHZPlan,
        Extend_YLHZPlan,
        Extend_SQZYPlan,
        Extend_DXPlan,
        Extend_HZRDDXPlan,
        Extend_YLHZDSPlan,
        RXDSPlan
    }
}
