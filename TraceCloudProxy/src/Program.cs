using System;
using System.Windows.Forms;

namespace TRACEboard_CloudProxy
{
    static class Program
    {
        /// <summary>
        /// 云空间数据上传服务。args[0]（true/false）决定是否显示窗口；没有参数时按设置 showForm。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(args.Length > 0 ? new FrmMain(args) : new FrmMain());
        }
    }
}
