/*
 * Maps a receiver type number to an IVoteBase; every value, 1 or not, yields a new, uninitialised
 * VoteType1Helper.
 */
namespace TraceBoard.Vote
{
    public class CreateVoteFactory
    {
        public static IVoteBase CreateVote(int type)
        {
            IVoteBase vote = null;
            switch (type)
            {
                case 1:
                    vote = new VoteType1Helper();
                    break;
                default:
                    vote = new VoteType1Helper();
                    break;
            }
            return vote;
        }
    }
}
