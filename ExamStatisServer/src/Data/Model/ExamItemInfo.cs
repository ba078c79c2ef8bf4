/*
 * One flattened question of an exam paper: its paper id, section and question numbers, cloud id,
 * answer text, section type and an options list.
 */
using System.Collections.Generic;
using ExamStatisServer.Objects.Model;

namespace ExamStatisServer.Data.Model
{
    public class ExamItemInfo
    {
        public string paperid { get; set; }
        public int papermainnum { get; set; }
        public int paperquestionnum { get; set; }
        public string paperquestionid { get; set; }
        public string qans { get; set; }
        public int type { get; set; }
        public List<OptionsEntity> qaitemlist { get; set; }

    }
}
