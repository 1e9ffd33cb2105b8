using System;

namespace taltanor.CP.app
{
    /// <summary>
    /// 走势表中的规则
    /// </summary>
    public class ReportNorm
    {
        /// <summary>
        /// Gets or sets the norm.
        /// </summary>
        /// <value>The norm.</value>
        public LotteryDataNorm Norm { get; set; }

        /// <summary>
        /// Gets or sets the type of the show.
        /// </summary>
        /// <value>The type of the show.</value>
        public int ShowType { get; set; }

        /// <summary>
        /// Gets or sets the bg.
        /// </summary>
        /// <value>The bg.</value>
        public int Bg { get; set; }

        /// <summary>
        /// Gets or sets the cell bg.
        /// </summary>
        /// <value>The cell bg.</value>
        public int CellBg { get; set; }

        /// <summary>
        /// Gets or sets the type of the shape.
        /// </summary>
        /// <value>The type of the shape.</value>
        public int ShapeType { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public int Type { get; set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Display text is the name of the underlying norm, so Norm must be set before the
            // object is shown or converted to text.
            return Norm.Name;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>ReportNorm.</returns>
        public ReportNorm Clone()
        {
            // Shallow copy: the clone shares the same LotteryDataNorm instance, while the integer
            // display settings are copied by value. Changing the clone's settings leaves the
            // original alone, but changes made through Norm are seen by both.
            return new ReportNorm() { Norm = this.Norm, ShowType = this.ShowType, Type = this.Type, CellBg = this.CellBg, Bg = this.Bg, ShapeType = ShapeType };
        }
    }
}
