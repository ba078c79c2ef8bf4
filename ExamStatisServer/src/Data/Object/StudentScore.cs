/*
 * Per-student result with a right-answer count, a numeric score and a list of SelectItems, each
 * holding an item number, content, an integer isRight and an optional type.
 */
using System.Collections.Generic;

namespace ExamStatisServer.Data.Object
{
    public class StudentScore
    {
        public string studentid { get; set; }

        public string studentname { get; set; }

        public int right { get; set; }

        public double score { get; set; }

        public List<SelectItems> rightItems { get; set; }
    }

    public class SelectItems
    {

        public string itemNum { get; set; }

        public string cont { get; set; }

        public int isRight { get; set; }

        public int? type { get; set; }
    }
}
