using System;
using System.IO;
using Microsoft.Win32;

namespace TraceBoard.Tests.PowerPoint
{
    /// <summary>
    /// PowerPoint pages are printed to the TRACEPrint printer's folder, which the registry names: a
    /// folder of the test's own while it runs, the setting put back afterwards. The setting is one
    /// for the machine, so the PowerPoint and SVGLib tests that print take its lock.
    /// </summary>
    internal sealed class PrinterFolder : IDisposable
    {
        private const string PrinterKey = "SOFTWARE\\\\FenmeNo";
        private readonly MachineWideLock machineWideLock = new MachineWideLock("TRACEPrint");
        private readonly object savedPath;
        private readonly object savedPageCount;

        public PrinterFolder()
        {
            Folder = Path.Combine(Path.GetTempPath(), "TRACEPrint-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Folder);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PrinterKey))
            {
                savedPath = key.GetValue("TRACEPrintPath");
                savedPageCount = key.GetValue("TRACEPrintPageCount");
                key.SetValue("TRACEPrintPath", Folder);
                key.SetValue("TRACEPrintPageCount", 1);
            }
        }

        /// <summary>
        /// The folder the pages go to, ending in the directory separator.
        /// </summary>
        public string Folder { get; }

        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PrinterKey))
            {
                Restore(key, "TRACEPrintPath", savedPath);
                Restore(key, "TRACEPrintPageCount", savedPageCount);
            }
            Directory.Delete(Folder, true);
            machineWideLock.Dispose();
        }

        private static void Restore(RegistryKey key, string name, object value)
        {
            if (value == null)
            {
                key.DeleteValue(name, false);
            }
            else
            {
                key.SetValue(name, value);
            }
        }
    }
}
