/*
 * Holds one record as plain settable properties with no logic of its own: an integer id, an issue
 * number and an open number as strings, then further integer and string fields that the class
 * neither fills nor checks.
 */
namespace taltanor.lottery
{
    public class  DsItem
    {
        public int Id { get; set; }
        public string IssueNo { get; set; }
        public string OpenNum { get; set; }
        public int SEQS { get; set; }
        public int SEQE { get; set; }
        public string Dans { get; set; }
        public string OnlineNum { get; set; }
        public int Count { get; set; }
        public string Qsic1 { get; set; }
        public int Qsil1 { get; set; }
        public string Qsis1 { get; set; }
        public string Qsic2 { get; set; }
        public int Qsil2 { get; set; }
        public string Qsis2 { get; set; }
        public string Qsanc1 { get; set; }
        public int Qsanl1 { get; set; }
        public string Qsans1 { get; set; }
        public string Qsanc2 { get; set; }
        public int Qsanl2 { get; set; }
        public string Qsans2 { get; set; }

    }
    
}
