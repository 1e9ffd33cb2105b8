/*
 * Groups a list of FXCellData cells with a line visibility, three X coordinates and a type code;
 * the constructor starts the list empty and the line visible.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using taltanor.CP.app;

namespace taltanor.CP.core
{
    public class FXCellDataCollection
    {
        /// <summary>
        /// Only the class can replace the list, but callers fill it by adding cells to it.
        /// </summary>
        public List<FXCellData> Data { get; private set; }

        public Visibility LineVisibility { get; set; }

        public double X { get; set; }

        public double X1 { get; set; }

        public double X2 { get; set; }

        public int Type { get; set; }

        public FXCellDataCollection()
        {
            Data = new List<FXCellData>();
            LineVisibility = Visibility.Visible;
        }


    }
}
