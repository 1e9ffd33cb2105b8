/*
 * Holds a named set of plan settings together with a byte array, Modulus, that drives a
 * deterministic number generator. Setters raise change notifications only when a value actually
 * changes. ToXml and LoadXml round-trip the settings as attributes of one element. Modulus is
 * created lazily, refilled randomly by ResetModulus and replaced wholesale by LoadXml, so its
 * length depends on which of these ran last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using myDataTypeDefi;

namespace taltanor.CP.app
{
    public class PlanParameter : NotifyPropertyChangedBase
    {
        public const string XML_NODE_NAME = "PlanParameter";
        /// <summary>
        /// Only sizes the lazily created Modulus and is passed on by DeepClone.
        /// </summary>
        private int _maxDMSMCount = 0;
        /// <summary>
        /// Set only at the end of LoadXml, even when config has none of the expected attributes; a
        /// null config leaves it unchanged.
        /// </summary>
        public bool HasInit { get; private set; }

        private bool _autoExecute;

        public bool AutoExecute
        {
            get { return _autoExecute; }
            set 
            {
                // The early return suppresses a notification when the value is unchanged, as in
                // the other notifying setters.
                if (_autoExecute == value)
                    return;

                _autoExecute = value;
                RaisePropertyChanged("AutoExecute");
            }
        }

        public string Name
        {
            get { return _name; }
            set 
            {
                if (_name == value)
                    return;

                _name = value;
                RaisePropertyChanged("Name");
            }
        }
       

        private byte[] _modulus = null;
        /// <summary>
        /// Created on first read as max(maxDMSMCount, 10) zero bytes: a max of 4 gives 10 bytes, a
        /// max of 32 gives 32 bytes.
        /// </summary>
        public Byte[] Modulus 
        {
            get
            {
                if (_modulus == null)
                    _modulus = new byte[_maxDMSMCount > 10 ? _maxDMSMCount : 10];

                return _modulus;
            }
        }

        private string _name = "";
        private int _dmsmCount = 1;
        private int _planCycle = 3;

        public int DMSMCount
        {
            get { return _dmsmCount; }
            set 
            {
                if (_dmsmCount == value)
                    return;

                _dmsmCount = value;
                RaisePropertyChanged("DMSMCount");
            }
        }

        public int PlanCycle
        {
            get { return _planCycle; }
            set 
            {
                if (_planCycle == value)
                    return;

                _planCycle = value;
                RaisePropertyChanged("PlanCycle");
            }
        }

        /// <summary>
        /// Unlike the other settings, changes here raise no notification.
        /// </summary>
        public int LatestStartTerm { get; set; }
      
        public PlanParameter(int maxDMSMCount)
        {
            _maxDMSMCount = maxDMSMCount;
            
        }

        public string GetModulusString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Byte ba in Modulus)
            {
                sb.Append(ba.ToString("x2"));
                sb.Append(ba.ToString("-"));
            }

            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        public XElement ToXml()
        {
            // LoadXml reads Modulus back by splitting on commas and parsing each piece as a byte,
            // so both methods must agree on that format.
            return new XElement(XML_NODE_NAME,
                new XAttribute("Name", Name),
                new XAttribute("Modulus", Modulus == null ? "" : Modulus.ToSplitString(",")),
                new XAttribute("DMSMCount", DMSMCount),
                new XAttribute("PlanCycle", PlanCycle),
                 new XAttribute("LatestStartTerm", LatestStartTerm),
            new XAttribute("AutoExecute", Convert.ToBoolean(AutoExecute ? 1 : 0))
                );
        }
        public void LoadXml(XElement config)
        {
            if (config == null)
            {
                return;
            }
            var nodeName = config.Attribute("Name");
            if (nodeName != null)
            {
                this.Name = nodeName.Value;
            }
            var nodeModulus = config.Attribute("Modulus");
            if (nodeModulus != null)     // Modulus
            {
                string[] aa = nodeModulus.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // Replaces the array with whatever length the attribute lists, bypassing the
                // maxDMSMCount sizing. An empty list gives a zero-length array, which the lazy
                // getter will not replace. A non-numeric value or one outside 0–255 throws after
                // Name is already applied.
                _modulus = aa.Select(x => Convert.ToByte(x)).ToArray();
            }
                var nodeDMSMCount = config.Attribute("DMSMCount");
            if (nodeDMSMCount != null)     // DMSMCount
                DMSMCount = Convert.ToInt32(nodeDMSMCount.Value);

            var nodePlanCycle = config.Attribute("PlanCycle");
            if (nodePlanCycle != null)     //PlanCycle
                PlanCycle = Convert.ToInt32(nodePlanCycle.Value);


            var nodeLatestStartTerm = config.Attribute("LatestStartTerm");
            if (nodeLatestStartTerm != null)
                LatestStartTerm = Convert.ToInt32(nodeLatestStartTerm.Value);
          
            var nodeAutoExecute = config.Attribute("AutoExecute");
            if (nodeAutoExecute != null)
                AutoExecute = Convert.ToBoolean(nodeAutoExecute.Value);

           
           

            HasInit = true;
        }

        /// <summary>
        /// Shared by all instances; ResetModulus locks on it before use.
        /// </summary>
        static Random _random = new Random();
     
        
        public int GetNextValue(int index, int nowValue, int nowTerm, int minValue, int maxValue)
        {
            // The sum must be non-negative and Modulus needs at least two bytes, or the index or
            // the modulo by Half fails. Example: 10 bytes, index 1, value 3, term 2 gives index 6;
            // if the bytes at 6, 2 and 9 are 7, 4 and 2, then modu = 57.
            index = (nowValue + nowTerm + index) % (Modulus.Length);
            int Half = Modulus.Length/ 2;
            int nowPos = Modulus[(index)];
            int nowPos2 = Modulus[(nowPos % Half)];
            int nowPos3 = Modulus[(nowPos2 % Half) + Half ];
            float modu = (float)(nowPos * nowPos2 * nowPos3 + 1);
            // Continuing the example with a range of 1–6: 60 / (2 % 60 + 1) = 20, times 57 is
            // 1140, and 1140 % 6 = 0, so the result is 1. Math.Abs keeps the remainder
            // non-negative, so the result stays within the range.
            return (int)( ( Math.Abs((((modu + nowValue) / (nowTerm % (modu + nowValue) + 1)) ) * modu) % (maxValue - minValue + 1)) + minValue);
        }

        public void ResetModulus()
        {
            lock(_random)
            {
                // Fills the current array in place, keeping its length.
                _random.NextBytes(Modulus);
                LatestStartTerm = 0;
            }
        }
    
        public override string ToString()
        {
            return this.Name;
        }

        public PlanParameter DeepClone()
        {
            // The clone sizes Modulus from maxDMSMCount, and the loop copies only the overlapping
            // prefix. A longer loaded array is therefore truncated, and a shorter one is padded
            // with zeros. HasInit is not copied.
            PlanParameter kkk = new PlanParameter(this._maxDMSMCount);
            kkk.Name = Name;
            kkk.DMSMCount = DMSMCount;
            kkk.PlanCycle = PlanCycle;
            kkk.LatestStartTerm = LatestStartTerm;
            kkk.AutoExecute = AutoExecute;
            for (int i = 0; i < Modulus.Length && i < kkk.Modulus.Length; i++)
            {
                kkk.Modulus[i] = Modulus[i];
            }

            return kkk;
        }


    }
}
