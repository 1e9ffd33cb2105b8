/*
 * Defines the UPprompt record, with string fields and a nested list of child prompts, plus
 * ListUPprompt, which holds a static list shared across the application domain.
 */
using System.Collections.Generic;
using System.Windows;

namespace taltanor.CP
{
    public class UPprompt
    {
        public string title { get; set; }
        public string nor { get; set; }
        public string url { get; set; }
        public string dax { get; set; }
        public string fileMD5 { get; set; }
        public List<UPprompt> myUPprompt;
        public UPprompt()
        {
            this.myUPprompt = new List<UPprompt>();
        }
    }
    public static class ListUPprompt
    {
        public static List<UPprompt> myup = new List<UPprompt>(); //声明类的静态数组
    }

}
