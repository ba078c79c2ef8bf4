/*
 * Shows one of three praise rankings for the current lesson in gridData. Every time, it clears the
 * panel and adds a newly built list control filled from ClassroomFacade.Instance.Lession. The
 * button handlers show the group and personal praise lists. TaskListClick shows a task
 * collaboration ranking for the task id stored in the clicked button's Tag. LoadTaskList picks the
 * same three lists by number and can be called from any thread. preButton is shared by all
 * handlers: each one resets its background to transparent before showing a new list.
 */
using System.Collections.Generic;
using TraceBoard.Models.Objects;

using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;


using TraceBoard.Models.Preview.WPF.Pages.Forms.V26.Controls;
using System.Windows.Controls;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Preview.Native;
using System.Windows.Interop;
using TraceBoard.Models.Objects.EventInterface;
using TraceBoard.Models.Presentation;

namespace TraceBoard.Models.Preview.WPF.Pages.Forms.V26
{
    public partial class PraiseRankListNew : PreviewFormBase
    {

        /// <summary>
        /// The last task button given the highlight colour. It is null until TaskListClick first
        /// runs, and only TaskListClick assigns it.
        /// </summary>
        private Button preButton;

        public PraiseRankListNew()
        {
            this.InitializeComponent();
            this.Topmost = true;
        }

        /// <summary>
        /// 个人点赞排行按钮消息消息事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrivatePraise_Click(object sender, RoutedEventArgs e)
        {
            if (preButton != null)
            {
                preButton.Background = Brushes.Transparent;
            }
            gridData.Children.Clear();
            List<PriseRankListData> li = new List<PriseRankListData>();
            li = ClassroomFacade.Instance.Lession.GetPriseRankList();
            PrivatePraiseListControl prl = new PrivatePraiseListControl();
            prl.LoadData(li);
            gridData.Children.Add(prl);

        }
        //窗体加载事件消息处理
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tbzdkt.Visibility = System.Windows.Visibility.Hidden;
            // The window handle exists by the time Loaded fires; in the constructor
            // WindowInteropHelper would still return a zero handle.
            Win32APIWPF.UniteShowWindow(new WindowInteropHelper(this).Handle);
        }

        public void LoadTaskList(int type, string taskid)
        {
            // Dispatcher.Invoke runs the body synchronously on the window's UI thread, so callers
            // on other threads can use this method. Type 1 shows the group praise ranking, 2 the
            // personal ranking and 3 the collaboration ranking for taskid. Any other value leaves
            // the current list in place.
            this.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(delegate()
            {
                this.UpdateLayout();
                if (type == 1)
                {
                    //任务点赞排行
                    gridData.Children.Clear();
                    List<GroupPriseRankListData> ggli = ClassroomFacade.Instance.Lession.GetGroupPriseRankListData();
                    GroupPraiseListControl ggprl = new GroupPraiseListControl();
                    ggprl.LoadData(ggli);
                    gridData.Children.Add(ggprl);
                }
                else if (type == 2)
                {
                    //个人点赞排行
                    gridData.Children.Clear();
                    List<PriseRankListData> pli = new List<PriseRankListData>();
                    pli = ClassroomFacade.Instance.Lession.GetPriseRankList();
                    PrivatePraiseListControl pprl = new PrivatePraiseListControl();
                    pprl.LoadData(pli);
                    gridData.Children.Add(pprl);
                }
                else if (type == 3)
                {
                    //小组协作排名
                    LeaderboardData ld = ClassroomFacade.Instance.Lession.GetLeaderboardData(taskid);
                    gridData.Children.Clear();
                    TaskListControl prl = new TaskListControl();
                    prl.LoadData(ld);
                    gridData.Children.Add(prl);
                }
            }));
        }


        /// <summary>
        /// 根据按钮Tag中的taskid获取协作排名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskListClick(object sender, RoutedEventArgs e)
        {
            Button bt = (Button)sender;
            if (bt == null)
            {
                return;
            }
            if (preButton != null)
            {
                preButton.Background = Brushes.Transparent;
            }
            // Highlights the chosen task button in RGB 58, 97, 163. The previous one was reset
            // just above, so at most one task button is highlighted at a time.
            bt.Background = new SolidColorBrush(Color.FromRgb(58, 97, 163));
            // The button's Tag must hold the task id; a null Tag would throw on ToString.
            LeaderboardData ld = ClassroomFacade.Instance.Lession.GetLeaderboardData(bt.Tag.ToString());
            gridData.Children.Clear();
            TaskListControl prl = new TaskListControl();
            prl.LoadData(ld);
            gridData.Children.Add(prl);
            // Remembered so that the next click on any ranking button can clear this highlight.
            preButton = bt;
        }
        /// <summary>
        /// 课堂点赞排名按钮消息事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (preButton != null)
            {
                preButton.Background = Brushes.Transparent;
            }
            gridData.Children.Clear();
            List<GroupPriseRankListData> li = ClassroomFacade.Instance.Lession.GetGroupPriseRankListData();
            GroupPraiseListControl prl = new GroupPraiseListControl();
            prl.LoadData(li);
            gridData.Children.Add(prl);
        }
    }
}
