/*
 * Parses dotted version strings into integer parts and compares them part by part from the left.
 * The first unequal part decides; when one version runs out of parts first, the longer one counts
 * as newer, so "1.2.0" is newer than "1.2". ToString returns the text as given. GetVersion
 * separately adapts a string for System.Version.
 */
using System.Collections.Generic;

namespace myDataTypeDefi
{
    public struct VersionData
    {
        List<int> _innerData;
        string _data;


        /// <summary>
        /// Empty pieces are dropped, so "1..2" parses as [1, 2]; a non-numeric piece makes
        /// Convert.ToInt32 throw. A null string leaves both fields null.
        /// </summary>
        public VersionData(string versionString)
        {
            _data = versionString;
            if (_data == null)
                _innerData = null;
            else
            {
                string[] data = _data.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);
                _innerData = new List<int>(data.Length);

                foreach (string value in data)
                    _innerData.Add(System.Convert.ToInt32(value));
            }
        }


        public static explicit operator VersionData(string v)
        {
            return new VersionData(v);
        }


        /// <summary>
        /// "1.10" &gt; "1.9" is true because 10 &gt; 9 numerically, and "1.2.3" &gt; "1.2" is true
        /// because v1 still has a part after v2 ends.
        /// </summary>
        public static bool operator >(VersionData v1, VersionData v2)
        {
            for (int i = 0; i < v1._innerData.Count; i++)
            {
                // 长度不比较，直接认为新版本为V1
                if (i >= v2._innerData.Count)
                    return true;

                //某个数不等则比较该数大小
                if (v1._innerData[i] != v2._innerData[i])
                    return v1._innerData[i] > v2._innerData[i];
            }

            return false; // 长度相同，或v2长度比较长，认为当前版本并不为最新版本
        }

        public static bool operator >=(VersionData v1, VersionData v2)
        {
            int i = 0;
            for (; i < v1._innerData.Count; i++)
            {
                // 长度不比较，直接认为新版本为V1
                if (i >= v2._innerData.Count)
                    return true;

                //某个数不等则比较该数大小
                if (v1._innerData[i] != v2._innerData[i])
                    return v1._innerData[i] > v2._innerData[i];
            }

            // Reached only when every part of v1 equals v2's: true if v2 has the same count, e.g.
            // "1.2" >= "1.2", and false if v2 is longer, e.g. "1.2" >= "1.2.0".
            return i == v2._innerData.Count; // 长度相同则相等，v2长度比较长则v2较新
        }

        public static bool operator <(VersionData v1, VersionData v2)
        {
            int i = 0;
            for (; i < v1._innerData.Count; i++)
            {
                // 长度不比较，直接认为新版本为V1
                if (i >= v2._innerData.Count)
                    return false;

                //某个数不等则比较该数大小
                if (v1._innerData[i] != v2._innerData[i])
                    return v1._innerData[i] < v2._innerData[i];
            }

            // With equal prefixes, v1 is smaller only when v2 has extra parts: "1.2" < "1.2.0" is
            // true and "1.2" < "1.2" is false.
            return i != v2._innerData.Count;  // 长度相同则相等，v2长度比较长则v2较新
        }

        public static bool operator <=(VersionData v1, VersionData v2)
        {
            for (int i = 0; i < v1._innerData.Count; i++)
            {
                // 长度不比较，直接认为新版本为V1
                if (i >= v2._innerData.Count)
                    return false;

                //某个数不等则比较该数大小
                if (v1._innerData[i] != v2._innerData[i])
                    return v1._innerData[i] < v2._innerData[i];
            }

            // Equal parts, or a longer v2, count as less or equal, e.g. "1.2" <= "1.2.0" is true.
            return true; // 长度相同，或v2长度比较长
        }


        public override string ToString()
        {
            return _data;
        }
    }

    public static class VersionExtensions
    {
        public static System.Version GetVersion(this string data)
        {
            //给没有修正版本号的后面加0
            if (!data.Contains("."))
                data += ".0";

            // For example "3" becomes "3.0", which System.Version accepts, while a single number
            // with no dot would be rejected.
            return new System.Version(data);
        }
    }
}
