/*
 * Shows an image window on the host's UI thread, creating it once, passing it two strings and
 * bringing it to the front. Both close paths clear ScreenIndex and pass true to the base close.
 */
using TraceBoard.Models.Activities;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Forms
{
	public class ImagePreviewPage : PreviewPageBase<ImageForm>
	{
		public ImagePreviewPage(IPreviewActivity activity)
            : base(activity)
		{
			ScreenIndexChanged += ImagePreviewPage_ScreenIndexChanged;
		}

		public override PreviewType PreviewType
		{
			get { return PreviewType.ImagePage; }
		}

		public override void OpenAs(bool exclusive, params object[] args)
		{
			Host.BeginInvoke((MethodInvoker)delegate()
			{
				if (this.Page == null)
				{
					this.Page = new ImageForm();
				}

				this.Page.SetContent((string)args[0], (string)args[1]);

				this.Page.ScreenIndex = ScreenIndex;

				if (!this.Page.Visible)
				{
					Page.Show();
				}
				this.Page.Activate();

				base.OpenAs(exclusive, args);
			}, null);
			
		}
		private void ImagePreviewPage_ScreenIndexChanged(object sender, ScreenEventArgs e)
		{
		}

		public override void Close(bool hideOnly)
		{
			// hideOnly is ignored; ScreenIndex is reset to -1 before the base close, and any
			// exception from the base close is discarded.
			try
			{
                this.ScreenIndex = -1;
                base.Close(true);
			}
			catch
			{
			}
		}
		public override void ManualClose()
		{
			try
			{
                // These are the same steps as Close, so a manual close and a normal close leave
                // the page in the same state.
                this.ScreenIndex = -1;
                base.Close(true);
			}
			catch
			{
			}
		}

	}
}
