namespace TraceBoard.Models.Data
{
    /// <summary>
    /// 推送给各端的单值数据
    /// </summary>
    public class JData<T>
    {
        public JData(T data)
        {
            this.data = data;
        }

        public T data { get; set; }
    }
}
