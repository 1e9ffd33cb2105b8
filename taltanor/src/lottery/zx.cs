/*
 * Defines Zx, a per-draw record that pairs an issue number and an open number with thirty string
 * columns. Each column is named N followed by four digits, and no column is computed here.
 */
using System.Windows;
using System.Windows.Controls;
using taltanor.lottery.tool;

namespace taltanor.lottery 
{
    public class Zx {
        public int Id { get; set; }
        public string IssueNo { get; set; }
        public string OpenNum { get; set; }
        /// <summary>
        /// In every column name the first three digits strictly rise, from 012 to 234, and the
        /// fourth digit is 0, 3 or 6.
        /// </summary>
        public string N0120 { get; set; }
        public string N0123 { get; set; }
        public string N0126 { get; set; }
        public string N0130 { get; set; }
        public string N0133 { get; set; }
        public string N0136 { get; set; }
        public string N0140 { get; set; }
        public string N0143 { get; set; }
        public string N0146 { get; set; }
        public string N0230 { get; set; }
        public string N0233 { get; set; }
        public string N0236 { get; set; }
        public string N0240 { get; set; }
        public string N0243 { get; set; }
        public string N0246 { get; set; }
        public string N0340 { get; set; }
        public string N0343 { get; set; }
        public string N0346 { get; set; }
        public string N1230 { get; set; }
        public string N1233 { get; set; }
        public string N1236 { get; set; }
        public string N1240 { get; set; }
        public string N1243 { get; set; }
        public string N1246 { get; set; }
        public string N1340 { get; set; }
        public string N1343 { get; set; }
        public string N1346 { get; set; }
        /// <summary>
        /// Ten rising triples times three final digits give the thirty columns, and the 23 prefix
        /// has only the 234 triple.
        /// </summary>
        public string N2340 { get; set; }
        public string N2343 { get; set; }
        public string N2346 { get; set; }
    }
}
