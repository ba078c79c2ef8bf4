/*
 * Builds one bordered row per group in listPanel, ordered by praise count from highest to lowest.
 * Each row is a three-column grid holding a coloured rank badge, the group name with its students'
 * names joined after it, and the praise count. Elements are created directly rather than through
 * the dispatcher, so this must be called on the UI thread. Existing rows are not removed, so each
 * call appends a new set after any rows already shown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using FenmeNo.Models.Data;
using FenmeNo.Models.Enums;
using FenmeNo.Models.Objects;

namespace FenmeNo.Models.Preview.WPF.Pages.Forms.V26.Controls
{
    /// <summary>
    /// GroupPraiseListControl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupPraiseListControl : UserControl
    {
        public GroupPraiseListControl()
        {
            InitializeComponent();
        }

        public void LoadData(System.Collections.Generic.List<FenmeNo.Models.Objects.GroupPriseRankListData> data)
        {
            // This is the 1-based rank shown in the badge. It goes up once per row, so groups with
            // equal counts still get consecutive ranks.
            int i = 1;

            // OrderByDescending is a stable sort, so groups with the same PriseCount keep their
            // input order.
            var dd = data.OrderByDescending(d => d.PriseCount).ToList();

            foreach (var item in dd)
            {
                Border border = new Border();
                border.BorderBrush = Brushes.White;
                // A one-pixel bottom border is the only separator between rows.
                border.BorderThickness = new Thickness(0, 0, 0, 1);

                Grid grid = new Grid();
                grid.Height = 90;
                // The star widths split the row 10:60:30. For example, a 1000-wide row gives a
                // 100-wide badge column, 600 for names and 300 for the count.
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(60, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30, GridUnitType.Star) });

                Label lblNumber = new Label();
                lblNumber.Content = i.ToString();
                // Ranks 1, 2 and 3 each get their own badge colour, and every rank from 4 on
                // shares a single grey.
                if (i == 1)
                {
                    lblNumber.Background = new SolidColorBrush(Color.FromRgb(253, 137, 0));
                }
                else if (i == 2)
                {
                    lblNumber.Background = new SolidColorBrush(Color.FromRgb(255, 210, 59));
                }
                else if (i == 3)
                {
                    lblNumber.Background = new SolidColorBrush(Color.FromRgb(131, 169, 94));
                }
                else
                {
                    lblNumber.Background = new SolidColorBrush(Color.FromRgb(187, 187, 187));
                }
                lblNumber.FontSize = 24;
                lblNumber.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                lblNumber.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                lblNumber.FontFamily = new FontFamily("微软雅黑");
                lblNumber.Foreground = Brushes.White;
                // The badge is a fixed 42 by 42 square, centred in its column, and the number is
                // centred inside it.
                lblNumber.Width = 42;
                lblNumber.Height = 42;
                lblNumber.Padding = new Thickness(0);
                lblNumber.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                Grid.SetColumn(lblNumber, 0);
                grid.Children.Add(lblNumber);

                // The rank is incremented right after the badge is built, so the next row gets the
                // next number.
                i++;

                Grid studentsGrid = new Grid();
                // The middle column is split again at 20:80. For example, 600 pixels gives 120 for
                // the group name and 480 for the student names.
                studentsGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(20, GridUnitType.Star) });
                studentsGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(80, GridUnitType.Star) });

                TextBlock tbGroupName = new TextBlock();
                tbGroupName.FontSize = 24;
                tbGroupName.FontFamily = new FontFamily("微软雅黑");
                tbGroupName.Foreground = Brushes.White;
                tbGroupName.Margin = new Thickness(10, 0, 0, 0);
                tbGroupName.Text = item.GroupName;
                tbGroupName.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetColumn(tbGroupName, 0);
                studentsGrid.Children.Add(tbGroupName);

                TextBlock tbName = new TextBlock();
                tbName.FontSize = 16;
                tbName.FontFamily = new FontFamily("微软雅黑");
                tbName.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));

                tbName.Margin = new Thickness(10, 0, 0, 0);

                string studentN = string.Empty;
                // A full-width comma goes between names but not after the last one. For example,
                // A, B and C give "A，B，C", and a group with no students shows empty text.
                for (int j = 0; j < item.Students.Count; j += 1)
                {
                    studentN += item.Students[j].UserName;
                    if (j != item.Students.Count - 1)
                    {
                        studentN += "，";
                    }
                }
                tbName.Text = studentN;

                tbName.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                tbName.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                Grid.SetColumn(tbName, 1);

                studentsGrid.Children.Add(tbName);

                // The inner grid fills the main row's middle column, between the badge and the
                // count.
                Grid.SetColumn(studentsGrid, 1);
                grid.Children.Add(studentsGrid);

                Label lblPriseCount = new Label();
                lblPriseCount.FontSize = 32;
                lblPriseCount.FontFamily = new FontFamily("微软雅黑");
                lblPriseCount.Foreground = Brushes.White;
                lblPriseCount.Content = item.PriseCount.ToString();
                lblPriseCount.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                lblPriseCount.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                Grid.SetColumn(lblPriseCount, 2);

                grid.Children.Add(lblPriseCount);

                border.Child = grid;

                this.listPanel.Children.Add(border);
            }
        }
    }
}
