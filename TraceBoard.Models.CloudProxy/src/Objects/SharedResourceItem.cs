/*
 * Defines serializable data objects for shared resources and for lesson grading and status
 * requests, plus a helper that builds a resource's display name. GetSharedResourceItemNewShowName
 * checks the item's runtime type, first as SharedResourceItem and then as SharedResourceItemNew,
 * and formats a name from file names, descriptions or catalogue fields depending on which values
 * are set. The parameter classes carry DataAnnotations attributes, which take effect only when an
 * object is passed through a validator.
 */
using System;
using System.ComponentModel.DataAnnotations;
using TraceBoard.Models.CloudProxy.Enums;
using LessionStatusType = TraceBoard.Models.Enums.LessionStatusType;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 资源对象
    /// </summary>
    [Serializable]
    public class SharedResourceItemNew : SharedResourceItemBase
    {
        /// <summary>
        /// 后缀名
        /// </summary>
        public string presnamesuffix { get; set; }

        public string psubjectname { get; set; }

        public string psubjectid { get; set; }

        public string pvername { get; set; }

        public string pverid { get; set; }

        public string pclassid { get; set; }

        public string pclassname { get; set; }

        public string pgradeid { get; set; }

        public string pgradename { get; set; }

        public string pgradetypeid { get; set; }

        public string pgradetype { get; set; }

        public string pointed { get; set; }

        public string pointname { get; set; }

        public string pfilesize { get; set; }

        public string pfileurl { get; set; }

        public string pdesc { get; set; }

        public string ptbpdesc { get; set; }
    }

    /// <summary>
    /// Adds no members, so it has the same shape as SharedResourcesNew under its own type name.
    /// </summary>
    public class PrivateTeacherResourcesNew : SharedResourcesNew
    {
    }

    public class SharedResourceItemTools
    {
        /// <summary>
        /// 获取发布内容的展示名称
        /// </summary>
        public static string GetSharedResourceItemNewShowName(SharedResourceItemBase value)
        {
            // Stays empty when value is null or of neither handled type, because "is" yields false
            // for null.
            string name = string.Empty;

            if (value is SharedResourceItem)
            {
                var item = value as SharedResourceItem;

                // The name part comes from pbk2 if set, else porgname, with its extension dropped,
                // and the extension always comes from presname; e.g. porgname "report.docx" with
                // presname "a.pdf" gives "report.pdf".
                if (string.IsNullOrEmpty(item.pbk2))
                    name = string.Format("{0}{1}", System.IO.Path.GetFileNameWithoutExtension(item.porgname), System.IO.Path.GetExtension(item.presname));
                else
                    name = string.Format("{0}{1}", System.IO.Path.GetFileNameWithoutExtension(item.pbk2), System.IO.Path.GetExtension(item.presname));

                // For prestype 10 or above, the description form replaces the name only when both
                // ptbpdesc and pdesc are non-empty; otherwise the same file-name form is rebuilt.
                if (item.prestype >= 10)
                {
                    if (string.IsNullOrEmpty(item.ptbpdesc) || string.IsNullOrEmpty(item.pdesc))
                    {
                        if (string.IsNullOrEmpty(item.pbk2))
                            name = string.Format("{0}{1}", System.IO.Path.GetFileNameWithoutExtension(item.porgname), System.IO.Path.GetExtension(item.presname));
                        else
                            name = string.Format("{0}{1}", System.IO.Path.GetFileNameWithoutExtension(item.pbk2), System.IO.Path.GetExtension(item.presname));
                    }
                    else
                    {
                        // e.g. ptbpdesc "Unit1", pdesc "Notes" and presname "x.pdf" give
                        // "Unit1[Notes][.pdf]".
                        name = string.Format("{0}[{1}][{2}]", item.ptbpdesc, item.pdesc, System.IO.Path.GetExtension(item.presname));

                        name = name.TrimEnd('.');
                    }
                }
            }
            else if (value is SharedResourceItemNew)
            {
                var itemNew = value as SharedResourceItemNew;

                // Without both descriptions, pbk2 is used as it is, or else the subject, grade,
                // class and point names are joined by hyphens, e.g.
                // "Math-Grade3-ClassA-Fractions".
                if (string.IsNullOrEmpty(itemNew.ptbpdesc) || string.IsNullOrEmpty(itemNew.pdesc))
                {
                    if (string.IsNullOrEmpty(itemNew.pbk2))
                        name = string.Format("{0}-{1}-{2}-{3}", itemNew.psubjectname, itemNew.pgradename, itemNew.pclassname, itemNew.pointname);
                    else
                        name = itemNew.pbk2;
                }
                else
                {
                    // prestype 1 leaves pdesc out, e.g. "Unit1[mp4]"; other types give
                    // "Unit1[Notes][mp4]".
                    if (itemNew.prestype == 1)
                        name = string.Format("{0}[{1}]", itemNew.ptbpdesc, itemNew.presnamesuffix);
                    else
                        name = string.Format("{0}[{1}][{2}]", itemNew.ptbpdesc, itemNew.pdesc, itemNew.presnamesuffix);

                    /*通知的展示名称不需要扩展名*/
                    name = name.TrimEnd('.');
                }
            }

            return name;
        }
    }

    [Serializable]
    public class StudentGradeParam
    {
        /// <summary>
        /// Required and Range are checked only by a DataAnnotations validator; Range bounds are
        /// inclusive, so rcent accepts 0 through 100.
        /// </summary>
        [Required]
        public string rlessonid { get; set; }
        [Required]
        public string rstuid { get; set; }
        [Required]
        public string rstuname { get; set; }
        public long rcreatetime { get; set; }
        [Range(0, 100)]
        public int rcent { get; set; }
    }

    [Serializable]
    public class LessionStatusParam
    {
        [Required]
        public string rlessonid { get; set; }
        public LessionStatusType rstatus { get; set; }
    }

    public class GetLessionStatusParam
    {
        [Required]
        public string rlessonid { get; set; }
    }

    [Serializable]
    public class TeacherGradeParam
    {
        [Required]
        public string rlessonid { get; set; }
        [Range(0, 100)]
        public int rcent { get; set; }
    }

    public class UploadFileQueryResult
    {
        public long psize { get; set; }
        public int pfilestat { get; set; }
        public string pbk1 { get; set; }
    }
}
