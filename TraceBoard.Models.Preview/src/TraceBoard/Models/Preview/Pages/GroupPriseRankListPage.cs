/*
 * Opens the group points ranking window on the host's UI thread, creating it once, then shows it
 * and draws the chart from a map of group to points.
 */
using System.Collections.Generic;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Pages.Forms.V25;
using System.Windows.Forms;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Preview.Pages
{
	public class GroupPriseRankListPage : PreviewPageBase<GroupPriseRankListForm>
	{
		public GroupPriseRankListPage(IPreviewActivity activity)
            : base(activity)
		{
		}

		public override PreviewType PreviewType
		{
			get { return PreviewType.GroupPriseRankList; }
		}

		public override void OpenAs(bool exclusive, params object[] args)
		{
			Host.BeginInvoke((MethodInvoker)delegate()
			{
				// The cast runs inside the queued delegate, so a wrong argument type fails on the
				// UI thread, not in the caller.
				Dictionary<string, int> ranks = (Dictionary<string, int>)args[0];
				if (this.Page == null)
				{
					this.Page = new GroupPriseRankListForm();
				}
				this.Page.Show();
                Page.InitChart(ranks);
				
			}, null);
		}
	}
}
