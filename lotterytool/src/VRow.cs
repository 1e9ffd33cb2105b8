/*
 * Plain data holder of ten settable properties with no logic; nothing checks or links the values,
 * so strings start null and ints zero.
 */
using System;

namespace lottery.tool
{
    /// <summary>
    /// The attribute lets formatters that honour it serialize every property's backing field.
    /// </summary>
    [Serializable]
    public class VRow
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public int Count { get; set; }
        public int CurCount { get; set; }
        public int Postion { get; set; }
        public int Num { get; set; }
        public int Top { get; set; }
        public string Remark { get; set; }
        public string Tag { get; set; }
        public string Del { get; set; }
    }
}
