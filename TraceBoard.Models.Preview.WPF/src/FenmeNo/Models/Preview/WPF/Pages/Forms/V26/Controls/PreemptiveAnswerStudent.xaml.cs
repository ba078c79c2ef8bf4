/*
 * Shows a quick-answer winner by setting tbName to the given name followed by a fixed suffix; the
 * photo image is not set here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using FenmeNo.Models.Objects;

namespace FenmeNo.Models.Preview.WPF.Pages.Forms.V26.Controls
{
    /// <summary>
    /// PreemptiveAnswerStudent.xaml 的交互逻辑
    /// </summary>
    public partial class PreemptiveAnswerStudent : UserControl
    {
        public PreemptiveAnswerStudent()
        {
            InitializeComponent();
        }

        public void SetName(string name)
        {
            this.tbName.Text = name + "同学抢答成功";
        }
    }
}
