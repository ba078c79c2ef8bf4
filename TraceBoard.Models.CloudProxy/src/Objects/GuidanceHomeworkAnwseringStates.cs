/*
 * Pairs a pallrows count with a list of HomeworkItem entries, without the lesson and answer-sheet
 * ids.
 */
using System.Collections.Generic;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class GuidanceHomeworkAnwseringStates
    {
        public int pallrows { get; set; }

        public List<HomeworkItem> parray { get; set; }
    }
}
