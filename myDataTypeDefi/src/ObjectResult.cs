namespace myDataTypeDefi
{
    /// <summary>
    /// 对象运行结果
    /// </summary>
    public class ObjectResult
    {
        /// <summary>
        /// 数据
        /// </summary>
        private int _Result;

        /// <summary>
        /// 项目状态标识符
        /// </summary>
        private string _Remarks;

        private object _Data;

        /// <summary>
        /// 数据
        /// </summary>
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        /// <summary>
        /// 项目状态标识符
        /// </summary>
        public string Remarks
        {
            get { return _Remarks; }
            set { _Remarks = value; }
        }

        /// <summary>
        /// The payload is an untyped object that may be null, so readers must cast to whatever type
        /// the producer stored.
        /// </summary>
        public object Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        /// <summary>
        /// 构造新的对象状态
        /// </summary>
        /// <param name="result">反馈结果</param>
        /// <param name="data">返回的数据</param>
        /// <param name="remarks">备注</param>
        /// <param name="tag">附加对象</param>
        public ObjectResult(int result = 0, object data = null, string remarks = null, object tag = null)
        {
            // Defaults are Result 0, with Data and Remarks null. Nothing here fixes what a result
            // code means.
            this.Result = result;
            this.Data = data;
            this.Remarks = remarks;
            this.Tag = tag;
        }

        /// <summary>
        /// 附加对象
        /// </summary>
        public object Tag { get; set; }
    }
}
