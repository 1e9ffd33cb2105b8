/*
 * Holds one display cell: its text, its numeric value, colours kept as strings, a check flag and
 * several integer type codes; ToString returns the text, so it is null until Value is set.
 */
using System;
using System.Windows;
using taltanor.CP.app;

namespace taltanor.CP.core
{
    public class FXCellData
    {

        public string BackColor { get; set; }

        public string ForeColor { get; set; }

        public int ActualValue { get; set; }

        public string Value { get; set; }

        public bool IsCheck { get; set; }

        public int ValueType { get; set; }

        public int isDouble { get; set; }

        public int CellType { get; set; }





        public override string ToString()
        {
            return this.Value;
        }
    }
}
