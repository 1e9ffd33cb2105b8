using System.Collections.Generic;
using myDataTypeDefi;


namespace taltanor.CP.app
{
	/// <summary>
	/// One forecast: the same sorted number list rendered for the grid, for group messages and as
	/// raw values.
	/// </summary>
	public class DMSMObject
	{
		/// <summary>
		/// 生成展示用的最终字符
		/// </summary>
		public string PresentString { get; set; }
		/// <summary>
		/// 生成显示到QQ里的字符
		/// </summary>
		public string QunFaString { get; set; }
		/// <summary>
		/// 生成的胆码/杀码
		/// </summary>
		public object ActualValue { get; set; }
        /// <summary>
        /// 生成的胆码/杀码（2011-1-1）
        /// </summary>
        public List<string> ValueList { get; set; }

		public override string ToString()
		{
			return PresentString;
		}
	}
}
