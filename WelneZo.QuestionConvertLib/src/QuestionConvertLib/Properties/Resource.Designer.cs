namespace WelneZo.QuestionConvertLib.Properties
{
    /// <summary>
    /// 强类型资源类，用于查找本地化字符串等。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resource()
        {
        }

        /// <summary>
        /// 返回此类使用的缓存 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WelneZo.QuestionConvertLib.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// 为所有使用此强类型资源类的资源查找重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// 试卷预览模板。
        /// </summary>
        internal static string ExamPreviewTemplate
        {
            get
            {
                return ResourceManager.GetString("ExamPreviewTemplate", resourceCulture);
            }
        }

        /// <summary>
        /// 试卷查看模板。
        /// </summary>
        internal static string ExamViewTemplate
        {
            get
            {
                return ResourceManager.GetString("ExamViewTemplate", resourceCulture);
            }
        }

        /// <summary>
        /// 试卷查看模板（备用）。
        /// </summary>
        internal static string ExamViewTemplate1
        {
            get
            {
                return ResourceManager.GetString("ExamViewTemplate1", resourceCulture);
            }
        }
    }
}
