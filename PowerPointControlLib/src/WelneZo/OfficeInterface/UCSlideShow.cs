/*
 * Hosts a PowerPoint editor panel inside a user control and passes opening, showing, saving and
 * mouse-hook requests on to it. On Load it hides the panel's status strip, tries up to three times
 * to start PowerPoint, then brings the PowerPoint window to the foreground. Opening a file goes
 * through BindingPntFile (shown behind sibling controls) or Show (brought to the front with
 * slideshow styling), and either records the file in lastFile, which Save then requires. When the
 * panel reports that a slide show has ended, the next-file callback runs on the UI thread.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using FenmeNo.Logger;

namespace WelneZo.OfficeInterface
{
    public class UCSlideShow : UserControl
    {
        /// <summary>
        /// Both callbacks are called with no arguments: OnTBNextBtnClick when a slide show ends,
        /// ResFormFocus at the end of every Show call.
        /// </summary>
        public Callback OnTBNextBtnClick; 
        public Callback ResFormFocus;
        private System.ComponentModel.IContainer components = null;
        public PowerPointControlLib.PowerPointEditorPanel powerPointEditorPanel;
        /// <summary>
        /// This and the next three properties reach through the panel into PowerPoint and return
        /// null instead of throwing when any step of that chain fails.
        /// </summary>
        public Microsoft.Office.Interop.PowerPoint.SlideShowView PntShowView
        {
            get
            {
                try
                {
                    return powerPointEditorPanel.PPTApplication.ActivePresentation.SlideShowWindow.View;
                }
                catch
                {
                    return null;
                }
            }
        }
        public Microsoft.Office.Interop.PowerPoint.SlideShowWindow PntShowWindow
        {
            get
            {
                try
                {
                    return powerPointEditorPanel.PPTApplication.ActivePresentation.SlideShowWindow;
                }
                catch
                {
                    return null;
                }
            }
        }
        public Microsoft.Office.Interop.PowerPoint.Presentation PntPres
        {
            get
            {
                try
                {
                    return powerPointEditorPanel.PPTApplication.ActivePresentation;
                }
                catch
                {
                    return null;
                }
            }
        }
        public Microsoft.Office.Interop.PowerPoint._Application PntApp
        {
            get
            {
                try
                {
                    return powerPointEditorPanel.PPTApplication;
                }
                catch
                {
                    return null;
                }
            }
        }

        public UCSlideShow(Callback onTBNextBtnClick, Callback resFormFocus)
        {
            InitializeComponent();
            this.OnTBNextBtnClick = onTBNextBtnClick;
            this.ResFormFocus = resFormFocus;
        }

        private void UCSlideShow_Load(object sender, EventArgs e)
        {
            powerPointEditorPanel.IsStatusStripVisible = false;
            // At most three attempts; the loop stops at the first one that returns true, and an
            // exception is logged and counts as a failed attempt.
            for (int tryCount = 0; tryCount < 3; tryCount++)
            {
                bool flagInitialization = false;
                try
                {
                    flagInitialization = powerPointEditorPanel.InitializationOfficePowerPoint(null, false);
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(string.Format("GuidStartMark:{0},AppStartTime:{1},Exception:{2}",
                        string.Empty, string.Empty, ex.ToString()), "private void UCSlideShow_Load(object sender, EventArgs e)", "36", false, false);
                }
                if (flagInitialization)
                {
                    break;
                }
            }
            // Runs after the loop whatever the outcome, even if all three attempts failed.
            PowerPointControlLib.GetWindows.User32API.SetForegroundWindow(powerPointEditorPanel.PowerPointIntPtr.ToInt32());
        }
        public string PowerPointVersion
        {
            get
            {
                if (powerPointEditorPanel != null)
                {
                    return powerPointEditorPanel.PowerPointVersion;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string lastFile = string.Empty;
        public void BindingPntFile(string file)
        {
            try
            {
                if (!this.Visible)
                {
                    this.SendToBack();
                    this.Show();
                }

                powerPointEditorPanel.OpenDocument(file, false, 0);
                // Reached only when OpenDocument did not throw; on failure the exception is
                // logged and lastFile is cleared.
                lastFile = file;
            }
            catch (Exception ex)
            {
                lastFile = string.Empty;
                TestLog.WriteLogAndRow(string.Format("GuidStartMark:{0},AppStartTime:{1},Exception:{2}",
                    string.Empty, string.Empty, ex.ToString()), "public void BindingPntFile(string file)", string.Empty, false, false);
            }
        }

        public void Show(string file, bool isEShowing = false, int viewPageNum = 1)
        {
            try
            {
                if (isEShowing)
                {
                    if (this.BackColor != System.Drawing.Color.Black)
                    {
                        this.BackColor = System.Drawing.Color.Black;
                    }
                    // The panel is docked to fill, so this padding leaves 20-pixel black bands
                    // above and below it.
                    this.Padding = new System.Windows.Forms.Padding(0, 20, 0, 20);
                }
                else
                {
                    if (this.BackColor != System.Drawing.Color.White)
                    {
                        this.BackColor = System.Drawing.Color.White;
                    }
                    this.Padding = new System.Windows.Forms.Padding(0);
                }
                if (!this.Visible)
                {
                    // This calls the parameterless Control.Show, not this overload, which needs a
                    // file.
                    this.Show();
                    this.BringToFront();
                }

                powerPointEditorPanel.OpenDocument(file, isEShowing, viewPageNum);
                lastFile = file;
            }
            catch (Exception ex)
            {
            }
            // Runs after success and after a swallowed failure alike.
            if (ResFormFocus != null)
            {
                ResFormFocus();
            }
        }

        public bool Saved
        {
            get
            {
                try
                {
                    return powerPointEditorPanel.Saved;
                }
                catch
                {
                    // A panel that cannot be queried is reported as saved, so callers see nothing
                    // to save.
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns true only when a file has been opened through this control, the panel reports
        /// unsaved changes, and its Save did not throw; every other case returns false.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (string.IsNullOrEmpty(lastFile))
                {
                    return false;
                }
                if (powerPointEditorPanel.Saved)
                {
                    return false;
                }
                powerPointEditorPanel.Save();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /*
         * 設置時時插入功能的鼠標勾子
         **/
        public bool SetMouseHookEnable(bool isEnable)
        {
            return powerPointEditorPanel.SetMouseHookEnable(isEnable);
        }

        //if power point show end;current next file;
        private void powerPointEditorPanel_PresentationSlideShowEnd(object sender, EventArgs e)
        {
            // Invoke runs the callback on the thread that owns this control's handle and waits
            // until it finishes.
            Invoke(new MethodInvoker(() => {
                if (OnTBNextBtnClick != null)
                {
                    OnTBNextBtnClick();
                }
            }));
        }

        protected override void Dispose(bool disposing)
        {
            // The editor panel is a child control, not part of components; the base Dispose
            // disposes it along with the other child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the panel with its status strip visible, which Load then hides, and wires both
        /// the slide-show-end handler and the Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.powerPointEditorPanel = new PowerPointControlLib.PowerPointEditorPanel();
            this.SuspendLayout();
            this.powerPointEditorPanel.AllowDrop = true;
            this.powerPointEditorPanel.BackColor = System.Drawing.Color.White;
            this.powerPointEditorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.powerPointEditorPanel.IsEnableShowing = false;
            this.powerPointEditorPanel.IsStatusStripVisible = true;
            this.powerPointEditorPanel.Location = new System.Drawing.Point(0, 0);
            this.powerPointEditorPanel.Name = "powerPointEditorPanel";
            this.powerPointEditorPanel.Size = new System.Drawing.Size(800, 473);
            this.powerPointEditorPanel.TabIndex = 5;
            this.powerPointEditorPanel.PresentationSlideShowEnd += new PowerPointControlLib.PowerPointManage.PresentationSlideShowEnd(this.powerPointEditorPanel_PresentationSlideShowEnd);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Silver;
            this.Controls.Add(this.powerPointEditorPanel);
            this.Name = "UCSlideShow";
            this.Size = new System.Drawing.Size(800, 473);
            this.Load += new System.EventHandler(this.UCSlideShow_Load);
            this.ResumeLayout(false);
        }
    }
}
