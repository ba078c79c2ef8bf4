/*
 * Turns leaderboard submissions into Member rows and binds them to the dgTaskList grid. Each
 * LoadData call rebuilds one shared list, taking each score from the preview entry at the same
 * index.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using FenmeNo.Models.Objects;

namespace FenmeNo.Models.Preview.WPF.Pages.Forms.V26.Controls
{
    public class Member
    {
		public string NAME { get; set; }
		public string PHOTO { get; set; }
		public string TIME { get; set; }
		public float SCORE { get; set; }
		public int SORT { get; set; }
		public int TIMESORT { get; set; }
    }

    /// <summary>
    /// Interaction logic for TaskListControl.xaml
    /// </summary>
    public partial class TaskListControl : UserControl
    {
        /// <summary>
        /// Every LoadData call empties and refills this same list instead of creating a new one.
        /// </summary>
        List<Member> data = new List<Member>();

        public TaskListControl()
        {
            InitializeComponent();
        }
        
		public void LoadData(LeaderboardData leaderboard)
		{
			data.Clear();
            for(int i=0, iLen=leaderboard.psubmit.Count; i<iLen; i++)
            {
				Member member = new Member();

				member.NAME = leaderboard.psubmit[i].username;
				member.PHOTO = @"..\..\..\..\Resources\boy.png";
				member.TIME = leaderboard.psubmit[i].elapsedtime;
				float tmp2 = 0.0f;
				// Scores are matched by index. A missing preview entry, or text that
				// float.TryParse rejects, leaves the score at 0. For example, three submissions
				// with two previews give the third row a score of 0.
				if(leaderboard.preview.Count > i)
					float.TryParse(leaderboard.preview[i].score , out tmp2);
				member.SCORE = tmp2;
				member.SORT = leaderboard.psubmit[i].order;
				member.TIMESORT = leaderboard.psubmit[i].order;
				
				data.Add(member);
			}
			
			dgTaskList.DataContext = data;
			CollectionViewSource.GetDefaultView(data).Refresh();
		}

        private void dgTaskList_Sorting(object sender, DataGridSortingEventArgs e)
        {
        }
    }
}
