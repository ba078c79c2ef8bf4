/*
 * Stand-in for WelneZo.exe, the authoring program that edits lesson packages (.tbp), which can't be
 * had here. The lesson-package opener (031) starts it with its own arguments, each in quotes. It
 * opens each .tbp among them (a zip), prints the lesson of its config.xml (/config/base) and the
 * package's files, and ends; any other argument is printed as given.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace Stubs.WelneZo
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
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
