/*
 * Test form that holds a PowerPoint application, writes popup button events to the console, and
 * shuts PowerPoint down when the form closes. The form registers itself in the static Instance. On
 * close it first closes the current presentation. If no presentations remain open, it then quits
 * PowerPoint and kills every POWERPNT process. Last, it releases the COM reference.
 */
using System;
using Microsoft.Office.Interop.PowerPoint;
using System.Windows.Forms;

namespace WelneZo.PPTDocumentViewEventExtends
{
    public partial class MainForm : Form
    {
        private Microsoft.Office.Interop.PowerPoint.Application pptApp;
        private Presentation presenTation;

        public static MainForm Instance
        { get; set; }

        public MainForm()
        {
            InitializeComponent();
            Instance = this;
        }

        #region 事件处理函数 - lsPPTDocRvem_ShapeButtonClick
        private void lsPPTDocRvem_ShapeButtonClick(object sender, ShapeButtonEventArgs e)
        {
            if (e != null)
            {
                System.Console.WriteLine(e.ActionType + "\r\n" + e.ActionData);
            }
        }
        #endregion

        #region pptApp_PresentationBeforeClose
        /// <summary>
        /// Marking the presentation as saved stops PowerPoint from asking to save changes before it
        /// closes.
        /// </summary>
        void pptApp_PresentationBeforeClose(Presentation Pres, ref bool Cancel)
        {
            try
            {
                Pres.Saved = Microsoft.Office.Core.MsoTriState.msoTrue;
            }
            catch { }
        }
        #endregion

        #region MainForm_FormClosing - 释放PPT应用程序
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (this.presenTation != null)
                {
                    this.presenTation.Close();
                }
            }
            catch
            { }
            try
            {
                if (this.pptApp != null)
                {
                    // Quits and kills only when no presentations remain, so a PowerPoint instance
                    // still holding other documents keeps running. The COM reference is released
                    // either way.
                    int lsPPTAppCount = this.pptApp.Presentations.Count;
                    if (lsPPTAppCount == 0)
                    {
                        try
                        {
                            this.pptApp.Quit();
                        }
                        catch
                        {
                        }
                        finally
                        {
							try {
								// Kills every process named POWERPNT, not only the one this form
								// uses.
								foreach (System.Diagnostics.Process i in System.Diagnostics.Process.GetProcesses())
								{
									using (i)
									{
										if (i.ProcessName.Equals("POWERPNT"))
											i.Kill();
									}
								}
							}
							catch { }
                        }
                    }
                    try
                    {
                        // Releasing the reference and clearing the field stop this form from
                        // keeping the COM server alive.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.pptApp);
                    }
                    catch { }
                    finally
                    {
                        this.pptApp = null;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

    }
}
