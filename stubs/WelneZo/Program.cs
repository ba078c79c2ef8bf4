/*
 * Stand-in for WelneZo.exe, the authoring program that edits lesson packages (.tbp) and views
 * lessons, which can't be had here. The lesson-package opener (WelneZo.TbpOpenSelector) starts it with its own
 * arguments, each in quotes. It opens each .tbp among them (a zip), prints the lesson of its
 * config.xml (/config/base) and the package's files, and ends; any other argument is printed as
 * given. Started with a file that is no package (the preview pages start it so with a lesson .tbk
 * or a picture, and the screen's left and top), it is the viewer: it shows the file in a window
 * on that screen until it is closed. Registered for other file types, it stands in for the
 * programs the preview pages open those files with.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Stubs.WelneZo
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length > 0 && File.Exists(args[0]) && !args[0].EndsWith(".tbp", StringComparison.OrdinalIgnoreCase))
            {
                Point? location = null;
                int left, top;
                if (args.Length >= 3 && int.TryParse(args[1], out left) && int.TryParse(args[2], out top))
                {
                    location = new Point(left, top);
                }
                Application.Run(new ViewerForm(args[0], location));
                return 0;
            }
            int result = 0;
            foreach (string arg in args)
            {
                if (!arg.EndsWith(".tbp", StringComparison.OrdinalIgnoreCase))
                {
                    Console.WriteLine("WelneZo: {0}", arg);
                    continue;
                }
                try
                {
                    using (ZipArchive package = ZipFile.OpenRead(arg))
                    {
                        Console.WriteLine("WelneZo: 打开课件包 {0}", arg);
                        ZipArchiveEntry config = package.GetEntry("config.xml");
                        if (config != null)
                        {
                            using (Stream stream = config.Open())
                            {
                                XElement lesson = XDocument.Load(stream).Root.Element("base");
                                foreach (XAttribute attribute in lesson == null ? Enumerable.Empty<XAttribute>() : lesson.Attributes())
                                {
                                    Console.WriteLine("  {0} = {1}", attribute.Name, attribute.Value);
                                }
                            }
                        }
                        foreach (ZipArchiveEntry entry in package.Entries)
                        {
                            Console.WriteLine("  {0} ({1} B)", entry.FullName, entry.Length);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("WelneZo: {0}: {1}", arg, e.Message);
                    result = 1;
                }
            }
            return result;
        }
    }
}
