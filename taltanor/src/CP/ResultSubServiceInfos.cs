/*
 * Result type that adds a list of SubServiceSaleInfo and a separately set ItemCount to ResultBase.
 */
using System.Collections.Generic;

namespace taltanor.CP
{
    public class ResultSubServiceInfos : ResultBase
    {
        public List<SubServiceSaleInfo> Data { get; set; }
        public int ItemCount { get; set; }
    }
}
