/*
 * Lists the business error categories, spaced 1000 apart from Board at 1000 to
 * InvalidInputParamter at 6000. Each member carries a LanguageInfo attribute whose Name refers to
 * a resource entry for that category. For example, Cloud is 5000 and is tagged ResourceForCloud.
 */
using System.ComponentModel.DataAnnotations;
using TraceBoard.Internationality;

namespace TraceBoard.Models.Exceptions
{
    public enum BusinessExceptionCode
    {
        /// <summary>
        /// 白板报错
        /// </summary>
        [LanguageInfo(Name = "ResourceForBoard")]
        Board = 1000,
        /// <summary>
        /// 课堂生成及相关日志报错
        /// </summary>
        [LanguageInfo(Name = "ResourceForClassLogging")]
        ClassLogging = 2000,
        /// <summary>
        /// 课堂模型报错
        /// </summary>
        [LanguageInfo(Name = "ResourceForClassModel")]
        ClassModel = 3000,
        /// <summary>
        /// 预览文件报错
        /// </summary>
        [LanguageInfo(Name = "ResourceForPreview")]
        Preview = 4000,
        /// <summary>
        /// 云端相关报错
        /// </summary>
        [LanguageInfo(Name = "ResourceForCloud")]
        Cloud = 5000,
        /// <summary>
        /// 输入参数不合法
        /// </summary>
        [LanguageInfo(Name = "ResourceForInvalidException")]
        InvalidInputParamter = 6000
    }
}
