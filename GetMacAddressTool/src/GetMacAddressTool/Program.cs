/*
 * Starts the tool: reads the UI language from the service's config file beside the executable,
 * applies it, then runs MainForm.
 */
using System;
using System.Windows.Forms;
using TraceBoard.Internationality;
using System.Xml.Linq;
using System.IO;

namespace FenmeNo.GetMacAddressTool
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            int curLanguage = 0;
            try
            {
                // Looks for an appSettings add entry whose key is "language" in any letter case
                // and parses its value as an integer, e.g. value="1" gives 1.
                string configFilePath = Path.Combine(Application.StartupPath, "TraceClassService.exe.config");
                XElement root = XElement.Load(configFilePath);
                //读取appSettings 
                XElement appSettings = root.Element("appSettings");
                foreach (var child in appSettings.Elements("add"))
                {
                    string key = child.Attribute("key").Value;
                    if (key.ToLower() == "language")
                    {
                        curLanguage = int.Parse(child.Attribute("value").Value);
                        break;
                    }
                }
            }
            catch (Exception ex)
            { }
            // Any failure loading the file or parsing the value leaves language 0. The language is
            // set before MainForm is built because the form's constructor reads localized strings.
            ResourceCulture.Instance.SetResourceCulture(curLanguage);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new MainForm());
        }
    }
}
