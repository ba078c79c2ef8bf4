/*
 * LoadData queues its work with BeginInvoke, so it can be called from any thread and returns
 * before the display changes. It fills the three podium labels from the first three entries in the
 * order given, without sorting. It then rebuilds showPanel with one templated card per entry. Each
 * entry is changed in place: its PhotoUrl is set, and a count suffix is added to StudentName.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using FenmeNo.Models.Enums;
using MSForms = System.Windows.Forms;
using FenmeNo.Models.Objects;

namespace FenmeNo.Models.Preview.WPF.Pages.Forms.V26.Controls
{
    /// <summary>
    /// PrivatePraiseListControl.xaml 的交互逻辑
    /// </summary>
    public partial class PrivatePraiseListControl : UserControl
    {
        public PrivatePraiseListControl()
        {
            InitializeComponent();
        }

        public void LoadData(System.Collections.Generic.List<FenmeNo.Models.Objects.PriseRankListData> data)
        {
            this.Dispatcher.BeginInvoke(new MSForms.MethodInvoker(() =>
            {
                // All three labels are cleared first, so with fewer than three entries the unused
                // labels stay blank.
                this.lblFirst.Content = string.Empty;
                this.lblSecond.Content = string.Empty;
                this.lblThree.Content = string.Empty;
                if (data.Count >= 1)
                {
                    // The podium labels are filled before the loop below adds the count suffix, so
                    // they show the plain name.
                    this.lblFirst.Content = data[0].StudentName;
                }
                if (data.Count >= 2)
                {
                    this.lblSecond.Content = data[1].StudentName;
                }
                if (data.Count >= 3)
                {
                    this.lblThree.Content = data[2].StudentName;
                }
                this.showPanel.Children.Clear();

                foreach (var item in data)
                {
                    // The path is ClassDir\LessionID\LessionCode\students\StudentID, with ".jpg"
                    // added when it is checked.
                    string path = System.IO.Path.Combine(new string[] {
                   FenmeNo.Models.Objects.ClassConfig.Instance.ClassDir,
                    FenmeNo.Models.Objects.ClassConfig.Instance.LessionID,
                    FenmeNo.Models.Objects.ClassConfig.Instance.LessionCode, "students", item.StudentID });

                    // The student's own photo is used only in OffLesson mode, and only when that
                    // file exists. Otherwise a bundled relative image is used.
                    if (FenmeNo.Models.Objects.ClassConfig.Instance.ClassMode == ClassMode.OffLesson
                       && System.IO.File.Exists(path + ".jpg"))
                    {
                        item.PhotoUrl = path + ".jpg";
                    }
                    else
                    {
                        item.PhotoUrl = "Resources\\new\\boyyuanonline.png";
                    }

                    // For example, "Li" with a PriseCount of 5 becomes "Li(5次)". Because the entry
                    // is changed in place, passing the same list again adds a second suffix.
                    item.StudentName = item.StudentName + string.Format("({0}次)", item.PriseCount);

                    UserControl control = new UserControl();
                    control.Margin = new Thickness(10, 10, 10, 10);
                    control.Content = item;
                    // The card's appearance comes from the PriseStudentTemplate resource, which
                    // binds to PhotoUrl and StudentName.
                    control.ContentTemplate = (DataTemplate)this.FindResource("PriseStudentTemplate");
                    this.showPanel.Children.Add(control);
                }
            }));
        }
    }
}
