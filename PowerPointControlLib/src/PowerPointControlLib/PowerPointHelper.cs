/*
 * Wraps one PowerPoint automation application: the constructor tries up to three times to create
 * it, then finds the process that owns its main window and marks the host as WPS when that process
 * is named WPP. OpenDocumentAndSaveClose uses that instance to open a file with no window, force a
 * save and close it, and reports success as a bool. Dispose quits the application only when no
 * presentations remain open, then releases the COM reference. KillPPTProcess is a separate step
 * that ends every POWERPNT process unless the host is WPS. If creation fails,
 * PowerPointApplication stays null and IsInitialized false, and OpenDocumentAndSaveClose then
 * returns false because its exception is caught.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using System.Runtime.InteropServices;
using PowerPointControlLib.Comms;
namespace PowerPointControlLib
{
    /// <summary>
    /// PowerPoint 辅助 程序
    /// </summary>
	public class PowerPointHelper
	{
        /// <summary>
        /// Office寄主对象
        /// </summary>
		public Microsoft.Office.Interop.PowerPoint.Application PowerPointApplication { get; private set; }
        /// <summary>
        /// 寄主码
        /// </summary>
        public int ProcessID { get; private set; }
        /// <summary>
        /// 寄主类型
        /// </summary>
		public PPTHostTypes PPTHostType { get; private set; }
        /// <summary>
        /// 初始化标识
        /// </summary>
		public bool IsInitialized { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PowerPointHelper()
		{			
			//新建PowerPointApplication的COM对象
			for (int loopi = 0; loopi < 3; loopi++) //尝试3次获取应用实例
			{
				// Each failed creation falls through to the next attempt; after three failures the
				// loop ends with IsInitialized still false.
				try
				{
                    PowerPointApplication = new Microsoft.Office.Interop.PowerPoint.Application();                    
					IsInitialized = true;
				}
				catch (Exception ex)
				{
					continue;
				}
				// Reached only when creation succeeded, so no further instances are created.
				break;
			}

			if (IsInitialized)
			{
                int lsProcessID = 0;
                // The application's main window handle is used to find the ID of the process that
                // owns it, so the host program can be identified by name.
                WinAPI.GetWindowThreadProcessId(new IntPtr(PowerPointApplication.HWND), out lsProcessID);
                ProcessID = lsProcessID;

                using (Process process = Process.GetProcessById(ProcessID))
                if (process != null)
				{
                    try
                    {
                        // The comparison is made in upper case, so "wpp" also matches; any other
                        // name leaves PPTHostType at its default value.
                        switch (process.ProcessName.ToUpper())
                        {
                            case "WPP":
                                {
                                    PPTHostType = PPTHostTypes.PowerPointWPS;
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                    }
                    catch
                    { 
                        
                    }
				}
			}
		}
     /// <summary>
     /// 打开PPT文件并保存/关闭
     /// </summary>
     /// <param name="pptFilePath"></param>
     /// <returns></returns>
       public bool  OpenDocumentAndSaveClose(string pptFilePath)
        {
            bool result = false;
            Microsoft.Office.Interop.PowerPoint.Presentation pptPresentation = null;
            try
            {
                //打开PPT文件
                pptPresentation = PowerPointApplication.Presentations.Open(pptFilePath, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                if (pptPresentation != null)
                {
                    // Marking the presentation as unsaved makes Save write the file even when
                    // nothing was changed.
                    pptPresentation.Saved = Microsoft.Office.Core.MsoTriState.msoFalse;
                    pptPresentation.Save();
                    result = true;
                }
            }
           catch
            { 
            
            }
           // Closing runs whether or not the save succeeded, so a file that opened but failed to
           // save is not left open.
           if (pptPresentation != null)
           {
               try
               {
                   pptPresentation.Close();
               }
               catch
               { 
               
               }
           }
            return result;
         
        }
        /// <summary>
        /// 清理工作
        /// </summary>
        public void Dispose()
        {
            if (PowerPointApplication != null)
            {
                int q = this.PowerPointApplication.Presentations.Count;
                // Quit is skipped while any presentation is still open, so documents in the same
                // instance are not closed.
                if (q == 0)
                {
                    try
                    {
                        this.PowerPointApplication.Quit();
                    }
                    catch (Exception err)
                    {                        
                        FenmeNo.Logger.TestLog.WriteLogAndRow(err.Message + err.Source + err.StackTrace, " public void Dispose()");
                    }
                }

                try
                {					
					Marshal.ReleaseComObject(this.PowerPointApplication);
                }
                catch (Exception err)
                {                    
                    FenmeNo.Logger.TestLog.WriteLogAndRow(err.Message + err.Source + err.StackTrace, " public void Dispose()");
                }
                finally
                {
                    // Clearing the reference in finally makes a second Dispose call skip all of
                    // this work.
                    this.PowerPointApplication = null;
                }

            }
            
        }
        public void KillPPTProcess()
        {
            // A WPS host is left running, because the name searched for below is PowerPoint's own
            // process name.
            if (PPTHostType == PPTHostTypes.PowerPointWPS)
            {
                return;
            }
            EndProcess("POWERPNT");
        }
        private void EndProcess(string proTitle)
        {
            foreach (Process p in Process.GetProcesses())
            {
                using (p)
                if (p.ProcessName.Equals(proTitle))
                {
                    // The match is exact and case-sensitive, and every process with that name is
                    // ended, not only the one recorded in ProcessID.
                    p.Kill();
                }
            }
        }
	}
}
