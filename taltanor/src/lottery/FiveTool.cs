/*
 * Holds one record as plain properties: an integer id, issue number and open number as strings,
 * eleven further string fields and an OpenTime value; nothing here parses or validates them.
 */
using System;

namespace taltanor.lottery
{
    public class FiveTool
    {
        public int Id { get; set; }
        public string IssueNo { get; set; }
        public string OpenNum { get; set; }
        public string ZXXT { get; set; }
        public string HZDS { get; set; }
        public string KD { get; set; }
        public string HW { get; set; }
        public string HZ { get; set; }
        public string DXB { get; set; }
        public string JOB { get; set; }
        public string ZHB { get; set; }
        public string LH { get; set; }
        public string ST { get; set; }
        public string ZS { get; set; }
        public DateTime OpenTime { get; set; }
    }
}
