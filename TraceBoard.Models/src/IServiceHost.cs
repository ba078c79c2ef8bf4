using System.ComponentModel;
using System.Windows.Forms;

namespace TraceBoard.Models
{
    public interface IServiceHost : IWin32Window, ISynchronizeInvoke
    {
        /// <summary>
        /// 显示一格消息
        /// </summary>
        void ShowMessage(string message, ToolTipIcon icon = ToolTipIcon.Info);

        /// <summary>
        /// 注册右键菜单
        /// </summary>
        void RegistryMenu(ToolStripItem menu);

        /// <summary>
        /// 取消右键菜单
        /// </summary>
        void RemoveMenu(ToolStripItem menu);

        /// <summary>
        /// 直接关闭服务
        /// </summary>
        void CloseService();
    }
}
