/*
 * Maps a lottery code to a LotteryType value by looking it up, after lowercasing, in three static
 * lists checked in a fixed order, with TALTANOR as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;


namespace taltanor.lottery
{
    public class Utils
    {
        /// <summary>
        /// Entries must be lowercase because the input is lowercased before lookup; the lists are
        /// public and mutable, so adding a code at runtime changes what it maps to.
        /// </summary>
        public static List<string> list11X5= new List<string>(new string[] {
"z16811x5","hn11x5","zjsyxw","jssyxw","shx11x5","hb11x5","xs11x5","ah11x5","sh11x5","gd11x5","jx11x5","sd11x5","hlj11x5","jsff11x5","gs5f11x5"});

        public static List<string> listPK10 = new List<string>(new string[] { 
"gjtxpk10", "ccqqpk10", "168jssc", "jsst", "168jsft", "168sgpk10", "168xyft", "bjpk10", "cctxpk10","tj360as1f",  "xyft", "azxy10","jssm", "jssc", "jsft", "xyst","xyft1", "sgpk10","tj360as5f"});

        public static List<string> listK3 = new List<string>(new string[] { 
"shk3", "z168jsk3", "bjk3", "hebk3", "hnk3", "gsk3", "jxk3","nmks","gxks","ahk3","hubk3","jlk3","jsk3","cs3fk3","jsffk3"});

        public static LotteryType GetLotteryType(string lotteryCode)
        {
            // A null code throws here from ToLower. Example: "GD11X5" becomes "gd11x5", is found
            // in list11X5, and P11X5 is returned.
            if (Utils.list11X5.Contains(lotteryCode.ToLower()))
            {
                return LotteryType.P11X5;
            }
            else if (Utils.listPK10.Contains(lotteryCode.ToLower()))
            {
                return LotteryType.PK10;
            }
            else if (Utils.listK3.Contains(lotteryCode.ToLower()))
            {
                return LotteryType.K3;
            }
            else
            {
                // Any code found in none of the lists, including an unknown or misspelled one, is
                // treated as TALTANOR.
                return LotteryType.TALTANOR;
            }
        }
    }
}
