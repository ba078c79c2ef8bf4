/*
 * Starts a class from a bundled blank presentation without choosing a lesson. button1_Click
 * creates new lesson and teacher ids, builds a fresh package folder under the temp directory,
 * copies the presentation into it and writes the same configuration XML to two files.
 * CreateXmlFile reads pptName and pptCount from fields, so the click handler must set them before
 * calling it. PPTBeginClass then hands the working directory and ids to the lesson service, opens
 * the page preview, and clears the statistics and current task. The window closes itself once the
 * class has begun.
 */
using System;
using System.Linq;
using System.Text;

using System.Windows;
using TraceBoard.Models.Objects;
using System.Windows.Forms;
using System.IO;
using Settings = TraceBoard.Models.Preview.WPF.Pages.Forms.V25.Settings;
using System.Windows.Controls;


namespace TraceBoard.Models.Preview.WPF.Pages.Forms.V27
{
    /// <summary>
    /// ScanCodeSelectClass.xaml 的交互逻辑
    /// </summary>
    public partial class ScanCodeSelectClass : PreviewFormBase
    {
        /// <summary>
        /// These fields carry the state of one start-class run from button1_Click into
        /// CreateXmlFile and PPTBeginClass.
        /// </summary>
        private string pptPath = string.Empty;
        private string pptName = string.Empty;
        private string lessionid = string.Empty;
        private string teacherid = string.Empty;
        private string teachersid = string.Empty;
        private string workingdir = string.Empty;
        /// <summary>
        /// Number of page entries written to the configuration. At its initial 0, the package gets
        /// pagenum 0 and no page elements.
        /// </summary>
        private int pptCount = 0;
        public ScanCodeSelectClass()
        {
            InitializeComponent();
        }

        #region 上课
        /// <summary>
        /// 上课
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBeginClass_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// 课堂Ppt上课
        /// </summary>
        /// <param name="lessionid"></param>
        /// <param name="teacherid"></param>
        /// <param name="teachersid"></param>
        /// <param name="workingdir"></param>
        /// <param name="bookhandle"></param>
        /// <param name="online"></param>
        /// <param name="mode"></param>
        public void PPTBeginClass(string lessionid, string teacherid, string teachersid, string workingdir, int bookhandle,
                             int online = 0, int mode = 0)
        {
            // Packs the arguments into a WelneZoClassInfo. The ints are converted to IntPtr and
            // to the ClassMode and BeginClassMode enums, so 0 maps to whichever member has value
            // 0.
            WelneZoClassInfo info = new WelneZoClassInfo();
            info.TeacherId = teacherid;
            info.TeacherSid = teachersid;
            info.WorkingDir = workingdir;
            info.LessionId = lessionid;

            info.BookHandle = (IntPtr)bookhandle;
            info.Online = (TraceBoard.Models.Enums.ClassMode)online;
            info.Mode = (TraceBoard.Models.Enums.BeginClassMode)mode;

            // Starts the lesson with a new 32-digit hex id in "N" format (no hyphens), the current
            // time in ticks and the loopback address.
            ClassroomFacade.Instance.Lession.WelneZoBeginClass(Guid.NewGuid().ToString("N"), DateTime.Now.Ticks, "127.0.0.1", info);

            // The page preview is opened only after the lesson has started. Statistics and the
            // current task are then cleared so nothing from an earlier class carries over.
            ClassroomFacade.Instance.Preview.GetPage(TraceBoard.Models.Activities.PreviewType.Page).Open();
            ClassroomFacade.Instance.StatisticsService.Clear();
            TraceBoard.Models.ConstData.Utility.LessionState.Instance.ClearCurrentTask();
        }

        /// <summary>
        /// 生成Ppt配置文件
        /// </summary>
        /// <param name="lessionid"></param>
        /// <param name="teacherid"></param>
        /// <param name="configPath"></param>
        private void CreateXmlFile(string lessionid, string teacherid, string configPath)
        {

            // Builds config > base, with lesson and teacher attributes plus classurls and
            // teacherclassurls children. It also builds config > packages > package, which holds a
            // resource and its pages, then saves everything to configPath.
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            //加入一个声明
            System.Xml.XmlNode xmlNode = xmlDoc.CreateXmlDeclaration("1.0", System.Text.UTF8Encoding.UTF8.WebName, "");
            //将节点添加到指定的节点下
            xmlDoc.AppendChild(xmlNode);
            System.Xml.XmlNode Root = xmlDoc.CreateElement("config");
            xmlDoc.AppendChild(Root);
            //1 创建节点
            System.Xml.XmlNode Root_base = xmlDoc.CreateElement("base");
            //2添加节点
            Root.AppendChild(Root_base);


            //3创建属性
            System.Xml.XmlAttribute Root_pointname = xmlDoc.CreateAttribute("pointname");
            // Strips the extension from pptName, so "emptyppt.pptx" gives "emptyppt". pptName must
            // contain a dot, or Substring gets length -1 and throws.
            Root_pointname.InnerText = pptName.Substring(0, pptName.LastIndexOf('.'));
            Root_base.Attributes.Append(Root_pointname);

            //3创建属性
            System.Xml.XmlAttribute Root_pointid = xmlDoc.CreateAttribute("pointid");
            Root_pointid.InnerText = "7082458ce51043e5aa0423a49431d304";
            Root_base.Attributes.Append(Root_pointid);

            System.Xml.XmlAttribute Root_vername = xmlDoc.CreateAttribute("vername");
            Root_vername.InnerText = "";
            Root_base.Attributes.Append(Root_vername);

            System.Xml.XmlAttribute Root_verid = xmlDoc.CreateAttribute("verid");
            Root_verid.InnerText = "";
            Root_base.Attributes.Append(Root_verid);

            System.Xml.XmlAttribute Root_sid = xmlDoc.CreateAttribute("sid");
            Root_sid.InnerText = "";
            Root_base.Attributes.Append(Root_sid);

            System.Xml.XmlAttribute Root_lessionid = xmlDoc.CreateAttribute("lessionid");
            Root_lessionid.InnerText = lessionid;
            Root_base.Attributes.Append(Root_lessionid);

            System.Xml.XmlAttribute Root_classid = xmlDoc.CreateAttribute("classid");
            Root_classid.InnerText = "";
            Root_base.Attributes.Append(Root_classid);

            System.Xml.XmlAttribute Root_classname = xmlDoc.CreateAttribute("classname");
            Root_classname.InnerText = "";
            Root_base.Attributes.Append(Root_classname);

            System.Xml.XmlAttribute Root_pterm = xmlDoc.CreateAttribute("pterm");
            Root_pterm.InnerText = "";
            Root_base.Attributes.Append(Root_pterm);

            System.Xml.XmlAttribute Root_gradename = xmlDoc.CreateAttribute("gradename");
            Root_gradename.InnerText = "";
            Root_base.Attributes.Append(Root_gradename);

            System.Xml.XmlAttribute Root_gradeid = xmlDoc.CreateAttribute("gradeid");
            Root_gradeid.InnerText = "";
            Root_base.Attributes.Append(Root_gradeid);

            System.Xml.XmlAttribute Root_coursename = xmlDoc.CreateAttribute("coursename");
            Root_coursename.InnerText = "";
            Root_base.Attributes.Append(Root_coursename);

            System.Xml.XmlAttribute Root_courseid = xmlDoc.CreateAttribute("courseid");
            Root_courseid.InnerText = "";
            Root_base.Attributes.Append(Root_courseid);

            System.Xml.XmlAttribute Root_teacherid = xmlDoc.CreateAttribute("teacherid");
            Root_teacherid.InnerText = teacherid;
            Root_base.Attributes.Append(Root_teacherid);

            System.Xml.XmlAttribute Root_teachername = xmlDoc.CreateAttribute("teachername");
            Root_teachername.InnerText = "";
            Root_base.Attributes.Append(Root_teachername);

            System.Xml.XmlAttribute Root_stucount = xmlDoc.CreateAttribute("stucount");
            // Written as the fixed text 5, whatever the class.
            Root_stucount.InnerText = "5";
            Root_base.Attributes.Append(Root_stucount);

            System.Xml.XmlAttribute Root_piinum = xmlDoc.CreateAttribute("piinum");
            Root_piinum.InnerText = "";
            Root_base.Attributes.Append(Root_piinum);

            // Added as empty child elements after all of base's attributes.
            CreateNode(xmlDoc, Root_base, "classurls", "");
            CreateNode(xmlDoc, Root_base, "teacherclassurls", "");

            System.Xml.XmlNode Root_packages = xmlDoc.CreateElement("packages");
            Root.AppendChild(Root_packages);

            System.Xml.XmlNode Root_package = xmlDoc.CreateElement("package");
            Root_packages.AppendChild(Root_package);

            System.Xml.XmlAttribute package_pagenum = xmlDoc.CreateAttribute("pagenum");
            // The package's pagenum equals the number of page elements the loop below generates.
            package_pagenum.InnerText = pptCount.ToString();
            Root_package.Attributes.Append(package_pagenum);

            System.Xml.XmlAttribute package_type = xmlDoc.CreateAttribute("type");
            package_type.InnerText = "lession";
            Root_package.Attributes.Append(package_type);

            System.Xml.XmlAttribute package_id = xmlDoc.CreateAttribute("id");
            // The same id is used as the resource id and as both folder names under lession in the
            // packagedir built by button1_Click.
            package_id.InnerText = "27B7581D4B4E44A3B781D711E0637011";
            Root_package.Attributes.Append(package_id);

            System.Xml.XmlAttribute package_desc = xmlDoc.CreateAttribute("desc");
            package_desc.InnerText = "";
            Root_package.Attributes.Append(package_desc);

            System.Xml.XmlNode package_resource = xmlDoc.CreateElement("resource");
            Root_package.AppendChild(package_resource);

            System.Xml.XmlAttribute resource_id = xmlDoc.CreateAttribute("id");
            resource_id.InnerText = "27B7581D4B4E44A3B781D711E0637011";
            package_resource.Attributes.Append(resource_id);

            System.Xml.XmlAttribute resource_name = xmlDoc.CreateAttribute("name");
            resource_name.InnerText = pptName;
            package_resource.Attributes.Append(resource_name);

            System.Xml.XmlAttribute resource_type = xmlDoc.CreateAttribute("type");
            resource_type.InnerText = ".pptx";
            package_resource.Attributes.Append(resource_type);

            System.Xml.XmlAttribute resource_desc = xmlDoc.CreateAttribute("desc");
            resource_desc.InnerText = "";
            package_resource.Attributes.Append(resource_desc);

            System.Xml.XmlNode package_pages = xmlDoc.CreateElement("pages");
            Root_package.AppendChild(package_pages);


            // Writes one page per slide index. For example, pptCount 3 writes pagenum 0, 1 and 2,
            // named 0.jpg, 1.jpg and 2.jpg, each with attr 0.
            for (int i = 0; i < pptCount; i++)
            {
                System.Xml.XmlNode pages_page = xmlDoc.CreateElement("page");
                package_pages.AppendChild(pages_page);

                System.Xml.XmlAttribute page_pagenum = xmlDoc.CreateAttribute("pagenum");
                page_pagenum.InnerText = i.ToString();
                pages_page.Attributes.Append(page_pagenum);

                System.Xml.XmlAttribute page_name = xmlDoc.CreateAttribute("name");
                page_name.InnerText = i + ".jpg";
                pages_page.Attributes.Append(page_name);

                System.Xml.XmlAttribute page_attr = xmlDoc.CreateAttribute("attr");
                page_attr.InnerText = "0";
                pages_page.Attributes.Append(page_attr);
            }
            try
            {
                // A failed save is logged and not rethrown, so the caller goes on to start the
                // class even without a configuration file.
                xmlDoc.Save(configPath);
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.Logger.Instance.Error(ex.Message);
            }
        }
        /// <summary>
        /// 创建带文本的子节点
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="parentNode"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        private void CreateNode(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode parentNode, string name, string value)
        {
            // Creates an element with no namespace URI, holding value as its text, and appends it
            // last under parentNode.
            System.Xml.XmlNode node = xmlDoc.CreateNode(System.Xml.XmlNodeType.Element, name, null);
            node.InnerText = value;

            parentNode.AppendChild(node);
        }

        private void button1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The blank presentation is expected in the Resources folder under the application's
            // startup directory.
            pptName = "emptyppt.pptx";
            pptPath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Resources\\" + "emptyppt.pptx");
            // New ids are made on every click, so each run is a separate lesson; the teacher sid
            // is simply the teacher id.
            lessionid = Guid.NewGuid().ToString("N");
            teacherid = Guid.NewGuid().ToString("N");
            teachersid = teacherid;
            //打包成xml
            workingdir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"), "tb6tbpfiles");

            // workingdir is the temp path, then a new GUID, then tb6tbpfiles, so it is unique per
            // click. CreateDirectory builds the whole chain of folders.
            if (!System.IO.Directory.Exists(workingdir))
            {
                System.IO.Directory.CreateDirectory(workingdir);
            }
            //lession info
            string packagedir = System.IO.Path.Combine(workingdir, "lession", "27B7581D4B4E44A3B781D711E0637011", "27B7581D4B4E44A3B781D711E0637011");
            // The package folder is workingdir\lession\<id>\<id>, using the same id as the
            // configuration's package and resource elements.
            if (!System.IO.Directory.Exists(packagedir))
            {
                System.IO.Directory.CreateDirectory(packagedir);
            }
            //copy ppt file
            System.IO.File.Copy(pptPath, System.IO.Path.Combine(packagedir, pptName), true);
            //ppt content file
            string configPath = System.IO.Path.Combine(workingdir, "config.xml");
            //ppt content file
            string bookConfigPath = System.IO.Path.Combine(workingdir, "config.yjs");
            // The .xml and .yjs files get identical content, since both are built from the same
            // fields and arguments.
            CreateXmlFile(lessionid, teacherid, configPath); //创建配置文件 
            CreateXmlFile(lessionid, teacherid, bookConfigPath);
            // Handle 0 becomes IntPtr.Zero in PPTBeginClass; online and mode keep their defaults
            // of 0.
            int handle = 0;
            PPTBeginClass(lessionid, teacherid, teachersid, workingdir, handle); //开始上课
            // Once the class has started, SendToAll is called with the numeric message code and an
            // anonymous payload whose mode is 0.
            TraceBoard.Core.JApplication.Current.JServer.SendToAll(110386, new { mode = 0 });
            // Closing comes last, so the window stays open if copying the file or starting the
            // class throws.
            this.Close();
        }
    }
}
