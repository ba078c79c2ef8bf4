/*
 * Leaderboard payload with separate submit and review lists, each entry carrying an integer order
 * plus user name and id.
 */
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    public class LeaderboardData
    {
        public List<submit> psubmit { get; set; }
        public List<review> preview { get; set; }
    }
    public class submit
    {
        public int order { get; set; }
        public string username { get; set; }
        public string userid { get; set; }
        public string elapsedtime { get; set;}
    }
    public class review
    {
        public int order { get; set; }
        public string username { get; set; }
        public string userid { get; set; }
        public string score { get; set; }
    }
}
