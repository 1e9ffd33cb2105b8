/*
 * Holds one serializable record with an id, a Code string, integer fields N1 to N4 and others, and
 * several string fields, and makes Code its identity for printing, equality and hashing.
 */
using System;

namespace taltanor.lottery
{
    [Serializable]
    public class FourItems
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public int N1 { get; set; }
        public int N2 { get; set; }
        public int N3 { get; set; }
        public int N4 { get; set; }

        public int HZ { get; set; }
        public int HW { get; set; }
        public int KD { get; set; }
        public int DX { get; set; }
        public int JO { get; set; }
        public int ZH { get; set; }
        public string ZS { get; set; }
        public string XTDX { get; set; }
        public string XTJO { get; set; }
        public string XTZH { get; set; }
        public string XTLS { get; set; }

        public override string ToString()
        {
            return this.Code;
        }
        /// <summary>
        /// Equality compares the other object's string form with Code, so an item with Code "1234"
        /// equals another item with that Code, through ToString, and also the plain string "1234".
        /// </summary>
        public override bool Equals(object obj)
        {
            return string.Concat(obj) == this.Code;
        }
        /// <summary>
        /// Code must be set before the item is hashed, for example as a dictionary key, since the
        /// hash comes from Code alone.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Code.GetHashCode();
        }
    }
}
