using System.Globalization;
using System.Resources;

namespace TraceBoard.Internationality
{
    /// <summary>
    /// 界面文字：按 appSettings 的 language 取中文（0，Resources/Strings.resx）或英文（其他值，Strings.en.resx）的文字。
    /// </summary>
    public class ResourceCulture
    {
        private static readonly ResourceCulture _instance = new ResourceCulture();

        private readonly ResourceManager _resourceManager =
            new ResourceManager("TraceBoard.Internationality.Resources.Strings", typeof(ResourceCulture).Assembly);

        private CultureInfo _culture = CultureInfo.GetCultureInfo("zh-CN");

        public static ResourceCulture Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 设置界面语言
        /// </summary>
        /// <param name="language">0：中文，其他：英文</param>
        public void SetResourceCulture(int language)
        {
            _culture = CultureInfo.GetCultureInfo(language == 0 ? "zh-CN" : "en-US");
        }

        /// <summary>
        /// 取当前语言下的文字
        /// </summary>
        public string GetString(string key)
        {
            return _resourceManager.GetString(key, _culture);
        }
    }
}
