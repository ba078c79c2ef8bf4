namespace TraceBoard.Models.Plugins
{
    public interface IPlugin 
    {
        /// <summary>
        /// 初始化，需要一个绑定到插件的服务宿主，以便插件获取所需的服务
        /// </summary>
        /// <param name="host"></param>
        void Init(IServiceHost host);
      
        /// <summary>
        /// 插件将依附上那些对这些事件感兴趣的服务
        /// </summary>
        void Attach();

        /// <summary>
        /// 调用这个方法可以使插件再服务宿主中去活动，已经绑定的话就不会再有效果了。
        /// </summary>
        void Dettach();

        /// <summary>
        /// 是否可用设置
        /// </summary>
        bool Disabled { get; }
    }
}
