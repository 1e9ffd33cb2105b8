/*
 * Keeps a dotted version string with its parsed integer parts and orders two versions part by
 * part, numerically, so "1.10" ranks above "1.9"; ToString returns the original text, not a
 * rebuilt one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace myDataTypeDef
{
    public struct VersionData
    {
        private List<int> _innerData;
        private string _data;

        /// <summary>
        /// Null leaves the parts list null, as does a default VersionData, and the operators then
        /// throw; empty segments are skipped ("1..2" gives 1 and 2) and a non-numeric one makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public VersionData(string versionString)
        {
            this._data = versionString;
            if (this._data == null)
            {
                this._innerData = null;
                return;
            }
            string[] datas = this._data.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            this._innerData = new List<int>(datas.Length);
            foreach (string item in datas)
            {
                this._innerData.Add(Convert.ToInt32(item));
            }
        }

        public static explicit operator VersionData(string v)
        {
            return new VersionData(v);
        }

        /// <summary>
        /// Walks v1's parts; when v1 outlasts a matching v2 it is greater, so "1.0" &gt; "1" is
        /// true, while equal versions or a shorter v1 give false.
        /// </summary>
        public static bool operator >(VersionData v1, VersionData v2)
        {
            for (int i = 0; i < v1._innerData.Count; i++)
            {
                if (i >= v2._innerData.Count)
                {
                    return true;
                }
                if (v1._innerData[i] != v2._innerData[i])
                {
                    return v1._innerData[i] > v2._innerData[i];
                }
            }
            return false;
        }

        public static bool operator >=(VersionData v1, VersionData v2)
        {
            int i = 0;
            for (; i < v1._innerData.Count; i++)
            {
                if (i >= v2._innerData.Count)
                {
                    return true;
                }
                if (v1._innerData[i] != v2._innerData[i])
                {
                    return v1._innerData[i] > v2._innerData[i];
                }
            }
            // Reached when v1 ran out first or both matched fully: true only for equal length,
            // e.g. "1.2" >= "1.2.1" is false.
            return i == v2._innerData.Count;
        }

        public static bool operator <(VersionData v1, VersionData v2)
        {
            int i = 0;
            for (; i < v1._innerData.Count; i++)
            {
                if (i >= v2._innerData.Count)
                {
                    return false;
                }
                if (v1._innerData[i] != v2._innerData[i])
                {
                    return v1._innerData[i] < v2._innerData[i];
                }
            }
            // After a fully matching run, v1 is smaller unless both have the same number of parts.
            return !(i == v2._innerData.Count);
        }

        public static bool operator <=(VersionData v1, VersionData v2)
        {
            for (int i = 0; i < v1._innerData.Count; i++)
            {
                if (i >= v2._innerData.Count)
                {
                    return false;
                }
                if (v1._innerData[i] != v2._innerData[i])
                {
                    return v1._innerData[i] < v2._innerData[i];
                }
            }
            // Also true when v1 is a prefix of v2, as in "1.2" <= "1.2.1".
            return true;
        }

        public override string ToString()
        {
            return this._data;
        }
    }
}
