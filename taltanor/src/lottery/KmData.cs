/*
 * Holds one record: a date kept as a string, four integer values OPEN, HIGH, LOW and CLOSE, and
 * two decimal values.
 */
namespace taltanor.lottery
{
    public class KmData
    {
        public string Date { get; set; }
        public int OPEN { get; set; }
        public int HIGH { get; set; }
        public int LOW { get; set; }
        public int CLOSE { get; set; }
        public decimal VOL1 { get; set; }
        public decimal VOL2 { get; set; }
    }
}
