/*
 * Holds five string properties and two long properties, pfinishtime and puploadtime, with no
 * validation attributes or logic of its own.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    public class HomeworkItem
    {
        public string pstuid { get; set; }

        public string pstuname { get; set; }

        public string presname { get; set; }

        public string porgname { get; set; }

        public string presurl { get; set; }

        public long pfinishtime { get; set; }

        public long puploadtime { get; set; }
    }
}
