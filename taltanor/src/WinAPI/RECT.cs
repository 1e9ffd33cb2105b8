/*
 * Plain struct of four int edge coordinates.
 */
using System.Security;

namespace taltanor.WinAPI
{
    public struct RECT
    {
        /// <summary>
        /// Declaration order sets memory layout, since C# structs default to sequential layout.
        /// </summary>
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
