using System;

namespace TraceBoard.Internationality
{
    /// <summary>
    /// 标明枚举值对应的语言资源名
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LanguageInfoAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
