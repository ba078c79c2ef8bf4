/*
 * Shows a praise ranking: the first three names go into three labels, and every entry becomes a
 * card in showPanel. Loaded clears the labels and passes the native handle to
 * Win32APIWPF.UniteShowWindow. LoadData queues its work on the dispatcher and returns at once.
 * While building cards it sets each entry's PhotoUrl to a local student photo or a default image.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using TraceBoard.Models.Preview.Native;
using System.Security.Cryptography;
using System.Windows.Threading;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Enums;
using System.IO;
using TraceBoard.Models;
using TraceBoard.Core;
using TRACEBoard.Logger;

namespace TraceBoard.Models.Preview.WPF.Pages.Forms.V25
{
    /// <summary>
    /// PriseRankList.xaml 的交互逻辑
    /// </summary>
    public partial class PriseRankList : PreviewFormBase
    {
        public PriseRankList()
        {
            InitializeComponent();
        }
        /// 窗体显示后的处理
        private void PreviewFormBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The labels are cleared so that names from an earlier load are not shown; LoadData
            // fills only as many as it has entries.
            lblFirst.Content = string.Empty;
            lblSecond.Content = string.Empty;
            lblThree.Content = string.Empty;

            Logger.Instance.Error("表扬排行:WPF Loaded事件开始,句柄" + new WindowInteropHelper(this).Handle.ToString());
            Win32APIWPF.UniteShowWindow(new WindowInteropHelper(this).Handle);
            Logger.Instance.Error("表扬排行:WPF Loaded事件结束");
        }

        public void LoadData(List<TraceBoard.Models.Objects.PriseRankListData> data)
        {
            Logger.Instance.Error("表扬排行:WPF数据加载LoadDatt");
            // BeginInvoke lets callers on any thread use this method. The UI work runs later, so
            // the closing log line is written before the labels change.
            Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                // With fewer than three entries the remaining labels keep their current text, for
                // example two entries leave lblThree as it was.
                if (data.Count >= 1)
                {
                    lblFirst.Content = data[0].StudentName;
                }
                if (data.Count >= 2)
                {
                    lblSecond.Content = data[1].StudentName;
                }
                if (data.Count >= 3)
                {
                    lblThree.Content = data[2].StudentName;
                }

                // The panel is rebuilt from scratch, so each call shows exactly the entries in
                // data.
                this.showPanel.Children.Clear();
                foreach (TraceBoard.Models.Objects.PriseRankListData t in data)
                {
                    // The path joins ClassDir, LessionID, LessionCode, students and StudentID. For
                    // StudentID s01, ".jpg" is then tested as …\students\s01.jpg.
                    string studentFilePath = System.IO.Path.Combine(Objects.ClassConfig.Instance.ClassDir, Objects.ClassConfig.Instance.LessionID, Objects.ClassConfig.Instance.LessionCode, @"students", t.StudentID);
                    // The local photo is used only in ClassMode.One and only when the file exists.
                    // Otherwise the relative default image is used. PhotoUrl is written onto the
                    // caller's objects.
                    if (Objects.ClassConfig.Instance.ClassMode == ClassMode.One && File.Exists(studentFilePath + ".jpg"))
                    {
                        t.PhotoUrl = studentFilePath + ".jpg";
                    }
                    else
                    {
                        t.PhotoUrl = @"Resources\new\boyyuanonline.png";
                    }

                    UserControl u = new UserControl();
                    u.Margin = new Thickness(10, 10, 10, 10);
                    u.Content = t;
                    // FindResource throws if PriseStudentTemplate is missing.
                    u.ContentTemplate = this.FindResource("PriseStudentTemplate") as DataTemplate;
                    this.showPanel.Children.Add(u);
                }
            }));

            Logger.Instance.Error("表扬排行:WPF数据加载LoadDatt结束");
        }

        /// <summary>
        /// The window is collapsed rather than closed, so LoadData can refill the same instance.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
