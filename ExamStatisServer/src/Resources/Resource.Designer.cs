namespace ExamStatisServer.Resources
{
    /// <summary>
    /// 强类型资源类：统计页面的文字。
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

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ExamStatisServer.Resources.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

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

        internal static string String1
        {
            get
            {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }

        internal static string String2
        {
            get
            {
                return ResourceManager.GetString("String2", resourceCulture);
            }
        }

        internal static string String3
        {
            get
            {
                return ResourceManager.GetString("String3", resourceCulture);
            }
        }

        internal static string String4
        {
            get
            {
                return ResourceManager.GetString("String4", resourceCulture);
            }
        }

        internal static string String5
        {
            get
            {
                return ResourceManager.GetString("String5", resourceCulture);
            }
        }

        internal static string String6
        {
            get
            {
                return ResourceManager.GetString("String6", resourceCulture);
            }
        }

        internal static string String7
        {
            get
            {
                return ResourceManager.GetString("String7", resourceCulture);
            }
        }

        internal static string String8
        {
            get
            {
                return ResourceManager.GetString("String8", resourceCulture);
            }
        }

        internal static string String9
        {
            get
            {
                return ResourceManager.GetString("String9", resourceCulture);
            }
        }

        internal static string String10
        {
            get
            {
                return ResourceManager.GetString("String10", resourceCulture);
            }
        }

        internal static string String11
        {
            get
            {
                return ResourceManager.GetString("String11", resourceCulture);
            }
        }

        internal static string String12
        {
            get
            {
                return ResourceManager.GetString("String12", resourceCulture);
            }
        }

        internal static string String15
        {
            get
            {
                return ResourceManager.GetString("String15", resourceCulture);
            }
        }

        internal static string String16
        {
            get
            {
                return ResourceManager.GetString("String16", resourceCulture);
            }
        }

        internal static string String17
        {
            get
            {
                return ResourceManager.GetString("String17", resourceCulture);
            }
        }

        internal static string String18
        {
            get
            {
                return ResourceManager.GetString("String18", resourceCulture);
            }
        }

        internal static string String19
        {
            get
            {
                return ResourceManager.GetString("String19", resourceCulture);
            }
        }

        internal static string String20
        {
            get
            {
                return ResourceManager.GetString("String20", resourceCulture);
            }
        }

        internal static string String21
        {
            get
            {
                return ResourceManager.GetString("String21", resourceCulture);
            }
        }

        internal static string String22
        {
            get
            {
                return ResourceManager.GetString("String22", resourceCulture);
            }
        }

        internal static string String23
        {
            get
            {
                return ResourceManager.GetString("String23", resourceCulture);
            }
        }

        internal static string String24
        {
            get
            {
                return ResourceManager.GetString("String24", resourceCulture);
            }
        }

        internal static string String25
        {
            get
            {
                return ResourceManager.GetString("String25", resourceCulture);
            }
        }

        internal static string String26
        {
            get
            {
                return ResourceManager.GetString("String26", resourceCulture);
            }
        }

        internal static string String27
        {
            get
            {
                return ResourceManager.GetString("String27", resourceCulture);
            }
        }

        internal static string String28
        {
            get
            {
                return ResourceManager.GetString("String28", resourceCulture);
            }
        }

        internal static string String29
        {
            get
            {
                return ResourceManager.GetString("String29", resourceCulture);
            }
        }

        internal static string String30
        {
            get
            {
                return ResourceManager.GetString("String30", resourceCulture);
            }
        }

        internal static string String31
        {
            get
            {
                return ResourceManager.GetString("String31", resourceCulture);
            }
        }

        internal static string String32
        {
            get
            {
                return ResourceManager.GetString("String32", resourceCulture);
            }
        }
    }
}

namespace Resources
{
    /// <summary>
    /// The same strings under the name of ASP.NET's global resources, which some pages use.
    /// </summary>
    internal class Resource : ExamStatisServer.Resources.Resource
    {
    }
}
