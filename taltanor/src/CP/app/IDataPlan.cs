/*
 * Sets out what a data plan exposes: descriptive text, period settings, DMSM count limits, and its
 * current and available PlanParameter values. GetDMSM turns LotteryData and a PlanParameter into a
 * DMSMObject, which CheckDMSMCorrection and GetGroupExpression then take as input. LoadXml applies
 * settings from an XElement.
 */
using System;
using taltanor.CP.core;
using System.Collections.Generic;
using myDataTypeDefi;
using System.Xml.Linq;

namespace taltanor.CP.app
{
    public interface IDataPlan
    {
        int Index { get; set; }
        string Name { get; }
        string Group { get; }
        string Placeholder { get; }
        string Description { get; }
        bool IsCustomPlan { get; }
        List<int> DataDuring { get; set; }
        Dictionary<int, string> SourceDataDuring { get; }
        bool CanScreenDataDuring { get; }
        int MaxDMSMCount { get; }
        int MinDMSMCount { get; }
        int DefaultDSCount { get; }
        int DefaultCycle { get; }
        /// <summary>
        /// Its setter lets callers replace the current parameter set.
        /// </summary>
        PlanParameter CurParameterCopy { get; set; }
        List<PlanParameter> Parameters { get; }
        DMSMType DSType { get; }

        DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter);
        ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm);
        int getFunctionCount();
        string GetGroupExpression(DMSMObject dmsm);
        void LoadXml(XElement config);
    }
}
