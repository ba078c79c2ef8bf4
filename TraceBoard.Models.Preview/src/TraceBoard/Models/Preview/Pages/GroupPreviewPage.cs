/*
 * Shows the student groups window on the host's UI thread, creating it once and reusing it
 * afterwards, and passes it students who join a group or stay ungrouped.
 */
using System;
using System.Collections.Generic;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Data;
using TraceBoard.Models.Preview.Pages.Forms.V25;
using TraceBoard.Models.Objects;

using System.Windows.Forms;
namespace TraceBoard.Models.Preview.Pages
{
	public class GroupPreviewPage : PreviewPageBase<TraceBoard.Models.Preview.Pages.Forms.V25.Group>
	{
		public GroupPreviewPage(IPreviewActivity activity)
            : base(activity)
		{
		}

		public override PreviewType PreviewType
		{
			get { return PreviewType.StudentGroup; }
		}

		public override void OpenAs(bool exclusive, params object[] args)
		{
			// args[0] must be a PGroupInfo and args[1] a List<User>; a wrong type throws here, on
			// the caller's thread, before anything is queued.
			PGroupInfo groups = (PGroupInfo)args[0];
			List<User> stus = (List<User>)args[1];
			// BeginInvoke queues the work and returns at once, so the window may not be shown yet
			// when OpenAs returns.
			Host.BeginInvoke((MethodInvoker)delegate()
			{
				if (this.Page == null)
				{
					this.Page = new TraceBoard.Models.Preview.Pages.Forms.V25.Group();
				}
				this.Page.ScreenIndex = ScreenIndex;
				if (!this.Page.Visible)
				{
					this.Page.Show();
				}
				this.Page.AddGroup(groups, stus);
				this.Page.Activate();

				base.OpenAs(exclusive, args);
			}, null);
		}

		public void AddStudent(string[] par)
		{
			string groupId = par[0];
			string studentId = par[1];
			string studentName = par[2];
			// Additions are dropped while the window is hidden; AddUngroupStudent only needs the
			// window to exist.
			if (this.Page != null && this.Page.Visible)
			{
				this.Page.AddStudent(groupId, studentId, studentName);
			}
		}

		public void AddUngroupStudent(string[] par)
		{
			string studentId = par[0];
			string studentName = par[1];
			if (this.Page != null)
			{
				this.Page.AddUngroupStudent(studentId, studentName);
			}
		}

		public override void Close(bool hideOnly)
		{
			try
			{
				base.Close(hideOnly);
			}
			catch (Exception ex)
			{
				TRACEBoard.Logger.Logger.Instance.Error(ex.Message);
			}
		}
    }
}
