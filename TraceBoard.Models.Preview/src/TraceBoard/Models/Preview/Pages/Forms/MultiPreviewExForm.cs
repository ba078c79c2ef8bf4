/*
 * The grid of student results on a screen. MultiPreviewFormBase.Prepare decides which results are
 * new, kept or gone; this form fills its hooks: a tile per result in `layout` (WebPreviewBox for
 * answer pages, ImagePreviewBox for uploaded work), sized to the grid cell, and a column
 * `layoutPanelScreens` with one ScreenPreviewBox per teacher screen when several screens are
 * supported. A tile dragged onto a screen box is shown on that screen; a click shows it on the
 * primary screen.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Preview.Pages.Controls;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    public class MultiPreviewExForm : MultiPreviewFormBase
    {
        /// <summary>
        /// A press moved further than this, in pixels, is a drag rather than a click.
        /// </summary>
        private const int DragDistance = 30;

        private const int ScreenColumnWidth = 180;

        public FlowLayoutPanel layout;
        public FlowLayoutPanel layoutPanelScreens;

        private IPreviewBox _draggingBox;
        private Point _dragStart;

        public MultiPreviewExForm()
        {
            Init();
        }

        public MultiPreviewExForm(LessionPreviewType type, string packid)
            : base(type, packid)
        {
            Init();
        }

        private void Init()
        {
            layoutPanelScreens = new FlowLayoutPanel();
            layoutPanelScreens.Dock = DockStyle.Left;
            layoutPanelScreens.Width = ScreenColumnWidth;
            layoutPanelScreens.FlowDirection = FlowDirection.TopDown;
            layoutPanelScreens.BackColor = Color.Transparent;
            layoutPanelScreens.Visible = false;

            layout = new FlowLayoutPanel();
            layout.Dock = DockStyle.Fill;
            layout.AutoScroll = true;
            layout.BackColor = Color.Transparent;
            layout.Padding = new Padding(15, 60, 15, 60);

            this.Controls.Add(layout);
            this.Controls.Add(layoutPanelScreens);
            btnClose.BringToFront();
            picPreive.BringToFront();
            this.Load += MultiPreviewExForm_Load;
        }

        private void MultiPreviewExForm_Load(object sender, EventArgs e)
        {
            // The screen column is shown only where tiles can be sent to several screens.
            if (!ClassroomFacade.Instance.Lession.CheckSupportMultiScreen())
                return;
            layoutPanelScreens.Controls.Clear();
            foreach (var screen in ClassroomFacade.Instance.Preview.Screens)
            {
                layoutPanelScreens.Controls.Add(new ScreenPreviewBox(screen.Key));
            }
            layoutPanelScreens.Visible = true;
            picPreive.Visible = true;
        }

        public override void AddPreivewBox(string key, object data, bool isScroll, int index)
        {
            Control box;
            if (PreviewFormType == LessionPreviewType.Examination || PreviewFormType == LessionPreviewType.Homework
                || PreviewFormType == LessionPreviewType.LessionVote || PreviewFormType == LessionPreviewType.LessionSelecltion)
            {
                // Many answers are shown as pictures, a few as their pages.
                var webBox = new WebPreviewBox(isScroll, ResultCount > const_min_show_thumb_count, Box_MouseDown, Box_MouseMove, Box_MouseUp);
                webBox.SetContent(PreviewFormType, data, true);
                box = webBox;
            }
            else
            {
                var imageBox = new ImagePreviewBox(isScroll, Box_MouseDown, Box_MouseMove, Box_MouseUp);
                imageBox.SetContent(PreviewFormType, data, true);
                box = imageBox;
            }
            box.Name = key;
            ((IPreviewBox)box).IsDisplay = true;
            layout.Controls.Add(box);
            layout.Controls.SetChildIndex(box, Math.Min(index, layout.Controls.Count - 1));
        }

        public override IPreviewBox GetPreviewBox(string key)
        {
            return layout.Controls[key] as IPreviewBox;
        }

        public override void RemovePreivewBoxByKey(string key)
        {
            Control box = layout.Controls[key];
            if (box != null)
            {
                layout.Controls.Remove(box);
                box.Dispose();
            }
        }

        public override void ClearAll()
        {
            foreach (Control box in layout.Controls.Cast<Control>().ToArray())
            {
                layout.Controls.Remove(box);
                box.Dispose();
            }
        }

        public override void ResizeLayout(int width, int height)
        {
            // The cells share the width the screen column leaves.
            if (layoutPanelScreens.Visible && this.Width - 30 > ScreenColumnWidth)
            {
                width = width * (this.Width - 30 - ScreenColumnWidth) / (this.Width - 30);
            }
            foreach (Control control in layout.Controls)
            {
                var box = control as IPreviewBox;
                if (box == null) continue;
                box.Show();
                control.Visible = box.IsDisplay;
                if (control is WebPreviewBox)
                    ((WebPreviewBox)control).ReLayout(width, height);
                else if (control is ImagePreviewBox)
                    ((ImagePreviewBox)control).ReLayout(width, height);
            }
            ShowLayout(ResultCount);
        }

        public override void ShowLayout(int count)
        {
            layout.ResumeLayout(true);
            layout.Visible = count > 0;
        }

        public override void HideLayout()
        {
            layout.SuspendLayout();
        }

        #region 拖动到屏幕
        private static IPreviewBox BoxOf(object sender)
        {
            var control = sender as Control;
            return control == null ? null : control.Tag as IPreviewBox;
        }

        private void Box_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            _draggingBox = BoxOf(sender);
            _dragStart = Cursor.Position;
        }

        private void Box_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void Box_MouseUp(object sender, MouseEventArgs e)
        {
            // A tile that moved itself to another screen reports the page it opened there.
            if (sender is object[])
            {
                return;
            }
            IPreviewBox box = _draggingBox ?? BoxOf(sender);
            _draggingBox = null;
            if (box == null) return;

            Point end = Cursor.Position;
            bool dragged = Math.Abs(end.X - _dragStart.X) > DragDistance || Math.Abs(end.Y - _dragStart.Y) > DragDistance;
            int screenIndex = ClassroomFacade.Instance.Preview.PrimaryScreenIndex;
            if (dragged)
            {
                ScreenPreviewBox target = ScreenBoxAt(end);
                if (target == null) return;
                screenIndex = target.ScreenIndex;
            }
            ShowOnScreen(box, screenIndex);
        }

        private ScreenPreviewBox ScreenBoxAt(Point screenPoint)
        {
            foreach (Control control in layoutPanelScreens.Controls)
            {
                var screenBox = control as ScreenPreviewBox;
                if (screenBox != null && screenBox.RectangleToScreen(screenBox.ClientRectangle).Contains(screenPoint))
                    return screenBox;
            }
            return null;
        }

        private void ShowOnScreen(IPreviewBox box, int screenIndex)
        {
            box.PreviewScreenIndex = screenIndex;
            box.IsPreviewShow = true;
            foreach (Control control in layoutPanelScreens.Controls)
            {
                var screenBox = control as ScreenPreviewBox;
                if (screenBox != null && screenBox.ScreenIndex == screenIndex)
                {
                    screenBox.StudentID = box.StudentId;
                    screenBox.StudentName = box is ImagePreviewBox ? ((ImagePreviewBox)box).StuName : ((WebPreviewBox)box).StuName;
                    screenBox.PrevieImage = PreviewResource.boy;
                    screenBox.Page = box.FilePage;
                }
            }
        }
        #endregion
    }
}
