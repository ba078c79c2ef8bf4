/*
 * Loads a slide document stored as XML into `SvgDoc` objects and writes the slides back out as an
 * encrypted file, copying any PowerPoint files they use. `Open` reads the root element's
 * attributes, then hands each `svg` element to `SvgDoc.LoadFromXML` and stores the results under
 * sequential keys. `Save` walks those keys in order and calls each slide's `Write`. Both methods
 * first set static values in `Common` (file format, resource path, pad flag, current slide index),
 * and slide reading and writing run while those values are in place. `Save` returns false unless
 * slides were loaded first.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using SVGLib;
using SVGLib.Utils;

namespace WelneZo
{
	public class SvgDocument : IDisposable
	{
		/// <summary>
		/// A `TextReader` that subtracts a fixed offset from every character it reads from the
		/// wrapped `StreamReader`, so an `XmlTextReader` can parse the shifted text directly.
		/// </summary>
		private class MyStream : TextReader
		{
			private StreamReader m_reader;
			private int m_offset;

			public MyStream(StreamReader reader, int offset)
			{
				m_reader = reader;
                m_offset = offset;
                // Rewinds the underlying stream so the XML reader starts from the first byte of
                // the file.
                m_reader.BaseStream.Position = 0;
            }
			//默认一次读取一个字符 
			public override int Read()
            {
                int i = m_reader.Read();
                // End of stream (-1) is passed through unchanged. Only real characters are
                // shifted, e.g. with offset 3 the stored 'd' (100) comes back as 'a' (97).
                if (i >= 0)
                    i -= m_offset;
                return i;
            }

			//一次读取一堆数据 
			public override int Read(char[] buffer, int index, int count)
            {
                int i = m_reader.Read(buffer, index, count);
                if (i > 0)
                {
                    // Only the `i` characters actually filled by this read are shifted. The rest
                    // of the buffer is left alone.
                    for (int j = 0; j < i; j++)
                    {
                        buffer[index + j] -= (char)m_offset;
                    }
                }
                return i;
            }

			//一次读取一块数据 
			public override int ReadBlock(char[] buffer, int index, int count)
            {
                // Shifts characters the same way as `Read` so that block reads decode identically.
                int i = m_reader.Read(buffer, index, count);
                if (i > 0)
                {
                    for (int j = 0; j < i; j++)
                    {
                        buffer[index + j] -= (char)m_offset;
                    }
                }
                return i;
            }
        }

        #region global_variables
        /// <summary>
        /// Filled from the root element's attributes in `Open`. `AppVersion` and `DocVersion` are
        /// written back by `Save`, while `DocTrace` decides `Common.PadFile`.
        /// </summary>
        public string DocTrace			= string.Empty;
		public string AppVersion		= string.Empty;
		public string DocVersion		= string.Empty;
        #endregion


        /// <summary>
        /// Keys are added as the current `Count`, so they always run 0..Count-1. The indexer,
        /// `Save` and `ClearSvg` all depend on that by looping over plain indices.
        /// </summary>
        private Dictionary<int, SvgDoc> SlideList = new Dictionary<int, SvgDoc>();

        /// <summary>
        /// Returns null instead of a half-loaded document when `Open` fails.
        /// </summary>
        static public SvgDocument FromFile(string tbkFileName)
        {
            SvgDocument doc = new SvgDocument();
            return doc.Open(tbkFileName) ? doc : null;
        }

        public static bool TBKToTBKM(string srcTbkFile, string destPath)
        {
            SvgDocument doc = new SvgDocument();
            if (!doc.Open(srcTbkFile))
                return false;

            // The source path is passed again because `Save` derives the output file name and
            // resource folder from it.
            return doc.Save(srcTbkFile, destPath);
        }

        public bool Save(string srcTbkFile, string destPath)
        {
            if (SlideList.Count <= 0)
                return false;

            // For source "lesson.tbk" and destPath "out", this writes "out\lesson.tbkm", and
            // PowerPoint files go to "out\lesson".
            string destFilepath     = Path.Combine(destPath, Path.GetFileName(srcTbkFile) + "m");
            string destResPath      = string.Format("{0}\\{1}", destPath, Path.GetFileNameWithoutExtension(srcTbkFile));

            // These static settings must be set before any slide's `Write` runs, and they stay set
            // after `Save` returns.
            Common.TbkFileFormat    = TBKFileFormat.Encrypt;
            Common.FilePath         = destResPath;
            Common.PadFile          = true;

            StreamWriter outFile    = null;
            try
            {
                if (!Directory.Exists(destPath))
                    Directory.CreateDirectory(destPath);

                outFile     = File.CreateText(destFilepath);

                // The header and root element go through `EncryptChar` like the slides. `DocTrace`
                // is always written as "Pad" whatever value was loaded.
                outFile.Write( Common.EncryptChar( "<?xml version=\"1.0\"?>\r\n" +
                    "<WelneZo AppVersion = \"" + AppVersion + "\" DocVersion = \"" + DocVersion + "\" DocTrace = \"Pad\">"));
                for (int i = 0; i < SlideList.Count; i++)
                {
                    // `SlideIndex` is 1-based and is updated before each slide writes itself.
                    Common.SlideIndex = i + 1;
                    this[i].Write(outFile);

                    if (this[i].SlideType == SlideType.PowerPoint)
                    {
                        if(!Directory.Exists(destResPath))
                            Directory.CreateDirectory(destResPath);


                        // The resource folder is created only when a PowerPoint slide exists. The
                        // copy overwrites a file of the same name.
                        File.Copy(this[i].PowerPointFilePath, Path.Combine(destResPath, Path.GetFileName(this[i].PowerPointFilePath)), true);
                    }
                }


                outFile.Write(Common.EncryptChar("\r\n</WelneZo>"));

                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and control falls to the final `return false`.
                FenmeNo.Logger.TestLog.WriteLogAndRow($"Message={ex.Message},Source={ex.Source},StackTrace={ex.StackTrace}", "public bool Save(string srcTbkFile, string destPath)", "115");
            }
            finally
            {
                // Runs on both paths, so the writer is closed even after `return true`.
                if (outFile != null)
                {
                    outFile.Close();
                    outFile.Dispose();
                }
            }

            return false;
        }

        #region function_Method
        public bool Open(string tbkFileName)
        {
            // The format must be known before reading, because `Common.Encrypted` below picks the
            // reader. `ClearSvg` then drops slides from any earlier `Open` on this instance.
            Common.TbkFileFormat    = Common.FetchTbkFileFormat(tbkFileName);

            ClearSvg();

            bool ret                = false;
            XmlTextReader textReader= null;
            StreamReader file       = null;
            try
            {
                // A file that cannot be opened makes `Open` return false with the slide list
                // already empty.
                file = File.OpenText(tbkFileName);
            }
            catch (Exception)
            {
                if (file != null)
                    file.Close();
                file = null;
                // Unable to open the given file
                return ret;
            }
            try
            {
                // Encrypted files are decoded through `MyStream` over the open `StreamReader`.
                // Otherwise `XmlTextReader` opens the file itself by name.
                if (Common.Encrypted)
                {
                    textReader = new XmlTextReader(new MyStream(file, Common.EncyptOffset));
                }
                else
                {
                    textReader = new XmlTextReader(tbkFileName);
                }

                // Skipping whitespace nodes lets the single `Read` calls below land on element
                // nodes.
                textReader.WhitespaceHandling   = WhitespaceHandling.None;

                textReader.Normalization        = false;
                // With no resolver, external DTDs and entities are not fetched. With namespaces
                // off, prefixed names are read as plain names.
                textReader.XmlResolver          = null;
                textReader.Namespaces           = false;
                
                // Skips the XML declaration so `Name` is the root element's name.
                textReader.MoveToContent();

                //Assign FilePath
                Common.FilePath = Path.Combine(Path.GetDirectoryName(tbkFileName), Path.GetFileNameWithoutExtension(tbkFileName));

                // The name is compared case-insensitively. Any other root loads no slides, yet
                // `Open` still returns true.
                if (String.Compare(textReader.Name, "WelneZo", true) == 0)
                {
                    try
                    {
                        bool bTo = textReader.MoveToFirstAttribute();
                        while (bTo)
                        {
                            // Attribute names match case-insensitively after trimming. Unknown
                            // attributes are ignored, and errors here are swallowed so any values
                            // already read are kept.
                            switch (textReader.Name.ToUpper().Trim())
                            {
                                case "DOCTRACE":
                                    DocTrace = textReader.Value.Trim(); break;
                                case "APPVERSION":
                                    AppVersion = textReader.Value.Trim(); break;
                                case "DOCVERSION":
                                    DocVersion = textReader.Value.Trim(); break;
                            }
                            bTo = textReader.MoveToNextAttribute();
                        }
                    }
                    catch
                    { }

                    // Only the exact value "Pad" counts.
                    Common.PadFile = (DocTrace == "Pad");

                    // Moves off the root's attributes to its first child node.
                    textReader.Read();

                    // 如果是EDU的格式
                    if (string.Compare(textReader.Name, "EDU", true) == 0)
                    {
                        // An EDU wrapper is stepped into, a leading text node is skipped, and the
                        // reader then advances to the first `svg` sibling.
                        textReader.Read();

                        // 读到了第一个文本节点
                        if (textReader.NodeType == XmlNodeType.Text)
                            textReader.Read();
                        textReader.ReadToNextSibling("svg");
                    }

                    //Assign Thumbnail Delegate
                    SvgDoc.GetPntThumbnail = PowerPointControlLib.PowerPointPrintHelper.Thumbnail;

                    // Folder beside the source file with its base name, e.g. "lesson.tbk" maps to
                    // "lesson".
                    string strPptxdir = Path.Combine(Path.GetDirectoryName(tbkFileName), Path.GetFileNameWithoutExtension(tbkFileName));
                  
                    
                    int i = 0;
                    // The loop ends only when the reader is no longer on an `svg` element, so it
                    // relies on `LoadFromXML` moving the reader forward.
                    while (String.Compare(textReader.Name, "svg", true) == 0)
                    {
                        Common.SlideIndex = i + 1;
                        SvgDoc doc = SvgDoc.LoadFromXML(textReader);

                        if (doc != null)
                        {
                            if (doc.SlideType == SlideType.PowerPoint)
                            {
                                doc.UnZipResourceData(OpenXmlPowerPoint.UnPackagePptx);
                                // A pptx named by the slide's GUID in "N" form (32 hex digits, no
                                // hyphens) takes precedence when it exists.
                                string strDestPptx = Path.Combine(strPptxdir, doc.m_GuidOfDocument.ToString("N") + ".pptx");

                                if (File.Exists(strDestPptx))
                                    doc.PowerPointFilePath = strDestPptx;

                                // A PowerPoint slide whose file is missing is not added. This
                                // `continue` also skips the `i++` below.
                                if (!File.Exists(doc.PowerPointFilePath))
                                {
                                    continue;
                                }
                            }

                            // Add to the slide
                            SlideList.Add(SlideList.Count, doc);
                        }
                        i++;
                    }
                }
                textReader.Close();
                textReader = null;

                file.Close();
                file = null;

                // `ret` becomes true only after both readers are closed without an exception.
                ret = true;
            }
            catch (Exception ex)
            {
                FenmeNo.Logger.TestLog.WriteLogAndRow($"Message={ex.Message},Source={ex.Source},StackTrace={ex.StackTrace}", "Open(string tbkFileName)", "234");
            }
            finally
            {
                // Cleanup for the exception path. On success both references are already null.
                if (file != null)
                {
                    file.Close();
                    file = null;
                }
                if (textReader != null)
                {
                    textReader.Close();
                    textReader = null;
                }
            }
            return ret;
        }

        public bool ClearSvg()
        {
            if (SlideList.Count > 0)
            {
                // Each slide releases its elements before the list is emptied. This always returns
                // true.
                for (int i = 0; i < SlideList.Count; i++)
                    SlideList[i].DelAllElements();
            }

            //Clear Pages
            SlideList.Clear();

            return true;
        }
        #endregion

        public SvgDoc this[int index]
        {
            get
            {
                // Out-of-range indices give null instead of throwing.
                return (index >= 0 && index < SlideList.Count) ? SlideList[index] : null;
            }
        }

        public int Count
        {
            get
            {
                return SlideList.Count;
            }
        }

        public void Dispose()
        {
            // Only releases slides. File handles are already closed inside `Open` and `Save`.
            ClearSvg();
        }
    }
}
