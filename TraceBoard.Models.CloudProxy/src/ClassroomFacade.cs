namespace TraceBoard.Models.CloudProxy
{
    /// <summary>
    /// 上传程序（TraceCloudProxy）的入口：它只用云端活动
    /// </summary>
    public class ClassroomFacade
    {
        private static readonly ClassroomFacade instance = new ClassroomFacade();

        private ClassroomFacade()
        {
            Cloud = new CloudProxyActivity();
        }

        public static ClassroomFacade Instance
        {
            get { return instance; }
        }

        public CloudProxyActivity Cloud { get; private set; }
    }
}
