/*
 * Holds a byte-sized maximum and minimum pair; the constructor takes the maximum first.
 */
namespace taltanor.CP.app
{
    public struct NumberDuring
    {
        public byte MaxValue { get; set; }

        public byte MinValue { get; set; }

        public NumberDuring(byte maxValue, byte minValue)
            : this()
        {
            this.MaxValue = maxValue;
            this.MinValue = minValue;
        }
    }
}
