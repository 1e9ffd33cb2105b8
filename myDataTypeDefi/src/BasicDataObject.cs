namespace myDataTypeDefi
{
    /// <summary>
    /// 基本数据对象
    /// </summary>
    /// <typeparam name="TData">数据类型</typeparam>
    public class BasicDataObject<TData> where TData: new()
    {
        //数据
        private TData _Data;
        /// <summary>
        /// 数据
        /// </summary>
        public TData Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        /// <summary>
        /// 显示数据内容
        /// </summary>
        /// <returns>数据内容字符串</returns>
        public override string ToString()
        {
            // The new() constraint does not fill _Data, so for a reference type Data stays null
            // until set and this call then throws.
            return Data.ToString();
        }
    }
}
