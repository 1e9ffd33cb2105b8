/*
 * Validates a raw draw record against a per-type format table. A static constructor fills
 * _cpDataRules once, mapping each CPType to a CPDataRule of ID length, per-number length and
 * number count. TestCPData then looks up the rule and checks the record's ID and its separated
 * numbers against it. CPData itself only carries an ID, the number string and a creation time.
 */
using System;
using System.Collections.Generic;

namespace taltanor.CP
{
    public class CPData
    {
        /// <summary>
        /// Shared by every call to TestCPData and written only by the static constructor, so a
        /// CPType that is not listed there is always rejected.
        /// </summary>
        private static Dictionary<CPType, CPDataRule> _cpDataRules;

        public int ID
        {
            get;
            set;
        }

        public string Data
        {
            get;
            set;
        }

        public DateTime CreateTime
        {
            get;
            set;
        }

        /// <summary>
        /// Joins ID, Data and CreateTime with single spaces; a null Data throws here.
        /// </summary>
        public override string ToString()
        {
            return ID.ToString() + " " + Data.ToString() + " " + CreateTime.ToString();
        }

        /// <summary>
        /// Each entry is CPDataRule(idLen, dataLen, dataCount); for example cqssc accepts a 9-digit
        /// ID and 5 numbers of at most 1 character each. Dictionary.Add throws on a repeated key,
        /// so listing a CPType twice would make type initialisation fail.
        /// </summary>
        static CPData()
        {
            _cpDataRules = new Dictionary<CPType, CPDataRule>();
            _cpDataRules.Add(CPType.cqssc, new CPDataRule(9, 1, 5));
            _cpDataRules.Add(CPType.jxssc, new CPDataRule(9, 1, 5));
            _cpDataRules.Add(CPType.hljssc, new CPDataRule(8, 1, 5));
            _cpDataRules.Add(CPType.tjssc, new CPDataRule(9, 1, 5));
            _cpDataRules.Add(CPType.fjssc, new CPDataRule(9, 1, 5));

            _cpDataRules.Add(CPType.xjssc, new CPDataRule(8, 1, 5));
            _cpDataRules.Add(CPType.ssq, new CPDataRule(7, 2, 7));
            _cpDataRules.Add(CPType.cjdlt, new CPDataRule(7, 2, 7));
            _cpDataRules.Add(CPType.fc3d, new CPDataRule(7, 1, 3));
            _cpDataRules.Add(CPType.pls, new CPDataRule(7, 1, 3));
            _cpDataRules.Add(CPType.ssl, new CPDataRule(8, 1, 3));
            _cpDataRules.Add(CPType.plw, new CPDataRule(7, 1, 5));
            _cpDataRules.Add(CPType.qxc, new CPDataRule(7, 1, 7));
            _cpDataRules.Add(CPType.qlc, new CPDataRule(7, 2, 8));
            _cpDataRules.Add(CPType.tc22x5, new CPDataRule(7, 2, 5));
            _cpDataRules.Add(CPType.sd11x5, new CPDataRule(8, 2, 5));
            _cpDataRules.Add(CPType.jx11x5, new CPDataRule(8, 2, 5));
            _cpDataRules.Add(CPType.gd11x5, new CPDataRule(8, 2, 5));
            _cpDataRules.Add(CPType.cq11x5, new CPDataRule(8, 2, 5));
            _cpDataRules.Add(CPType.sdqyh, new CPDataRule(9, 2, 5));
            _cpDataRules.Add(CPType.hnjlc, new CPDataRule(8, 2, 5));
            _cpDataRules.Add(CPType.js11x5, new CPDataRule(8, 2, 5));
            _cpDataRules.Add(CPType.gdklsf, new CPDataRule(8, 2, 8));
            _cpDataRules.Add(CPType.gxklsf, new CPDataRule(7, 2, 5));
            _cpDataRules.Add(CPType.tjklsf, new CPDataRule(8, 2, 8));
            _cpDataRules.Add(CPType.pks, new CPDataRule(6, 2, 10));
            _cpDataRules.Add(CPType.jsks, new CPDataRule(9, 1, 3));
            _cpDataRules.Add(CPType.ah11x5, new CPDataRule(8, 2, 5));
            _cpDataRules.Add(CPType.hbks, new CPDataRule(9, 1, 3));
            _cpDataRules.Add(CPType.jlks, new CPDataRule(9, 1, 3));
            _cpDataRules.Add(CPType.kl8, new CPDataRule(6, 2, 21));
            _cpDataRules.Add(CPType.cqklsf, new CPDataRule(8, 2, 8));
            _cpDataRules.Add(CPType.sh11x5, new CPDataRule(8, 2, 5));
            _cpDataRules.Add(CPType.gxks, new CPDataRule(9, 1, 3));
            _cpDataRules.Add(CPType.scklse, new CPDataRule(9, 2, 5));
            _cpDataRules.Add(CPType.lnklse, new CPDataRule(9, 2, 5));
            _cpDataRules.Add(CPType.zjklse, new CPDataRule(9, 2, 5));
            _cpDataRules.Add(CPType.hnklsf, new CPDataRule(9, 2, 8));
            _cpDataRules.Add(CPType.ynklsf, new CPDataRule(9, 2, 8));
            _cpDataRules.Add(CPType.xysc, new CPDataRule(8, 2, 3));
        }

        /// <summary>
        /// 判断一个数据是否符合彩票规则
        /// </summary>
        public static bool TestCPData(CPType cpType, CPData data)
        {
            int itemInt;
            CPDataRule cpDataRule = null;
            // A CPType with no rule counts as invalid rather than raising an error.
            if (!_cpDataRules.TryGetValue(cpType, out cpDataRule))
            {
                return false;
            }

            // Compares the digit count of the decimal ID, so under a rule of 9 an ID of 123456789
            // passes and 12345678 fails; a negative ID's minus sign counts as a character.
            if (data.ID.ToString().Length != cpDataRule.IDLen)
            {
                return false;
            }

            // Comma, plus, minus, bar and space all separate numbers, and adjacent separators
            // yield empty pieces; data and data.Data must be non-null or this line throws.
            string[] spliteDatas = data.Data.Split(new char[] { ',', '+', '-', '|', ' ' });
            if (spliteDatas.Length != cpDataRule.DataCount)
            {
                return false;
            }

            // Trace for cqssc: "1,2,3,4,5" gives 5 one-character pieces that all parse, so it
            // passes; "1,2,3,4,10" fails the length check, and "1,2,,4,5" fails because the empty
            // piece does not parse.
            foreach (string str in spliteDatas)
            {
                if (str.Length > cpDataRule.DataLen)
                {
                    return false;
                }

                if (!int.TryParse(str, out itemInt))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Immutable limits used by TestCPData: IDLen is the exact digit count of the ID, DataCount the
    /// exact number of separated pieces, and DataLen the maximum characters per piece.
    /// </summary>
    public class CPDataRule
    {
        public int IDLen
        {
            get;
            private set;
        }

        public int DataLen
        {
            get;
            private set;
        }

        public int DataCount
        {
            get;
            private set;
        }

        public CPDataRule(int idLen, int dataLen, int dataCount)
        {
            this.IDLen = idLen;
            this.DataLen = dataLen;
            this.DataCount = dataCount;
        }
    }
}
