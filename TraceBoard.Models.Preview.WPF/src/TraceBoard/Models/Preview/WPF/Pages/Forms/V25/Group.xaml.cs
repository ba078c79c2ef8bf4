/*
 * Fills a maximized window with ten placeholder student cards once it has loaded. The Loaded
 * handler first passes the window's native handle to Win32APIWPF.UniteShowWindow. It then queues
 * the panel rebuild on the dispatcher. Each card is a UserControl whose content is a
 * GroupStudentData item drawn with the GroupStudentTemplate resource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using TraceBoard.Models.Preview.Native;
using System.Security.Cryptography;
using System.Windows.Threading;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Enums;
using TraceBoard.Models;
using TraceBoard.Core;

namespace TraceBoard.Models.Preview.WPF.Pages.Forms.V25
{
    /// <summary>
    /// Group.xaml 的交互逻辑
    /// </summary>
    public partial class Group : PreviewFormBase
    {
        /// 窗体显示后的处理
        private void PreviewFormBase_Loaded(object sender, RoutedEventArgs e)
        {
            Win32APIWPF.UniteShowWindow(new WindowInteropHelper(this).Handle);

            // BeginInvoke queues the rebuild to run after the Loaded handler returns. Clearing
            // panStudent first means a second Loaded event replaces the cards instead of adding
            // ten more.
            Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                panStudent.Children.Clear();
                for (int i = 0; i < 10; i++)
                {
                    TraceBoard.Models.Objects.GroupStudentData t = new Objects.GroupStudentData();
                    t.StudentID = i.ToString();
                    // The value that stays is "学生" followed by the loop index, so the cards read
                    // 学生0 through 学生9.
                    t.StudentID = "学生" + i;
                    t.GroupColor = "#FF808080";
                    UserControl u = new UserControl();
                    u.Margin = new Thickness(10, 10, 10, 10);
                    u.Content = t;
                    // FindResource throws if the key is missing. The as-cast yields null if the
                    // resource is not a DataTemplate.
                    u.ContentTemplate = this.FindResource("GroupStudentTemplate") as DataTemplate;
                    panStudent.Children.Add(u);
                }
            }));
        }

        public Group()
        {
            InitializeComponent();
            WindowState = WindowState.Maximized;
        }
    }
}
