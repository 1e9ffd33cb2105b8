/*
 * Holds one record: id, issue number, open number, a SEQ integer and a list of Zhishu items.
 */
using System.Collections.Generic;

namespace taltanor.lottery
{
    public class IndexClass
    {
        public int Id { get; set; }
        public string IssueNo { get; set; }
        public string OpenNum { get; set; }
        public List<Zhishu> items { get; set; }
        public int SEQ { get; set; }
    }
}
