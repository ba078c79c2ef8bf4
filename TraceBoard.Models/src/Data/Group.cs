/*
 * A named group of students tied to a lesson and a package.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TraceBoard.Models.Data
{
    public class Group
    {
        [Key]
        public string GroupId { get; set; }

        public string GroupName { get; set; }

        /// <summary>
        /// 班级全体学生（默认分组）
        /// </summary>
        virtual public ICollection<User> Students { get; set; }

        public string LessionId { get; set; }

        public string PackageId { get; set; }

        /// <summary>
        /// Links the Lession navigation to the LessionId string above.
        /// </summary>
        [ForeignKey("LessionId")]
        public Lession Lession { get; set; }

        /// <summary>
        /// Students starts as an empty list, so a new group can be filled without a null check.
        /// </summary>
        public Group()
        {
            Students = new List<User>();
        }
    }
}
