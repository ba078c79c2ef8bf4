/*
 * Writes log lines through System.Diagnostics.Trace to one text file per day under a "logs" folder
 * beside the executable. The constructor opens today's file and registers a listener for it. Each
 * write first checks whether the date has changed and, if so, swaps in a new listener and file.
 * The static Instance property returns the log4net singleton, not an object of this class.
 */
namespace TRACEBoard.Logger
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using TraceBoard.Core.Interface;

    public class Logger : ILogger
    {
        private TextWriterTraceListener _listener;
        private string _logDir;
        /// <summary>
        /// Callers of Logger.Instance get Loger4Net's behaviour.
        /// </summary>
        public static ILogger Instance
        {
            get
            {
                return Loger4Net.Instance;
            }
        }
        /// <summary>
        /// Date of the file that is open now; BuildLogFile compares it with today's date to decide
        /// when to roll over.
        /// </summary>
        private DateTime _currentLogFileDate = DateTime.Now.Date;
        private Logger()
        {
            this._logDir = Path.Combine(Application.StartupPath, "logs");
            if (!Directory.Exists(this._logDir))
            {
                Directory.CreateDirectory(this._logDir);
            }

            string logFilePath = Path.Combine(_logDir, _currentLogFileDate.ToString("yyyy-MM-dd") + ".txt");
            // Append mode keeps lines already written to today's file.
            FileStream stream = File.Open(logFilePath, FileMode.Append, FileAccess.Write);
            this._listener = new TextWriterTraceListener(stream);
            Trace.Listeners.Add(this._listener);
            // Trace.Listeners is process-wide, so any Trace output in the process also lands in
            // this file. AutoFlush makes every line reach disk at once.
            Trace.AutoFlush = true;
        }

        /// <summary>
        /// Debug messages are dropped.
        /// </summary>
        public void Debug(string message, params object[] args)
        {
        }

        public void Info(string message, params object[] args)
        {
            WriteMessage(DebugLevel.Info, message, args);
        }

        public void Error(string message, params object[] args)
        {
            WriteMessage(DebugLevel.Error, message, args);
        }

        public void Warn(string message, params object[] args)
        {
            WriteMessage(DebugLevel.Warn, message, args);
        }

        private void WriteMessage(DebugLevel level, string message, params object[] param)
        {
            BuildLogFile(); 

            StringBuilder formattedMessage = new StringBuilder(); 
            // For example, Warn("disk {0}", "full") gives "<now>:[WARN]:disk full".
            formattedMessage.AppendFormat("{0}:[{1}]:", DateTime.Now, level.ToString().ToUpper());           
            // With no arguments the message is used verbatim, so braces in it are not treated as
            // format items.
            formattedMessage.Append(param != null && param.Length > 0 ? string.Format( message, param) : message);
            Trace.WriteLine(formattedMessage.ToString()); 
        }

        private void BuildLogFile()
        {          
            // Runs on every write. Only a change of calendar day opens a new file.
            if (DateTime.Compare(DateTime.Now.Date, this._currentLogFileDate.Date) != 0)
            {                
                this._currentLogFileDate = DateTime.Now.Date;
                Trace.Flush();
                if (this._listener != null)
                {
                    Trace.Listeners.Remove(this._listener);
                    this._listener.Close();
                }

                string file = Path.Combine(_logDir, _currentLogFileDate.ToString("yyyy-MM-dd") + ".txt");
                // File.Create truncates an existing file of that name, unlike the constructor's
                // append.
                FileStream stream = File.Create(file);
                this._listener = new TextWriterTraceListener(stream);
                Trace.Listeners.Add(this._listener);
            }
        }

        /// <summary>
        /// Closes the current file's writer. The listener stays in Trace.Listeners.
        /// </summary>
        public void Close()
        {
              this._listener.Close();        
        }
    }



}
