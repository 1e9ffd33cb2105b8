namespace taltanor.Models
{
    /// <summary>
    /// 计划验证数据行
    /// </summary>
    public class PlanVerificationModel
    {
    }
}
