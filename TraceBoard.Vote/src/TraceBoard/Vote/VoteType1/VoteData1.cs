/*
 * Target shape for Newtonsoft.Json parsing of a keypad message: a receiver serial and a list of
 * key presses, each with ID, key, number and time held as strings.
 */
using System.Collections.Generic;

namespace TraceBoard.Vote.VoteType1
{
    public class VoteData1
    {
        public string DevSN { get; set; }

        public List<AnswerKeyData> AnswerKey { get; set; }
    }

    public class AnswerKeyData
    {
        public string ID { get; set; }

        public string Key { get; set; }

        public string Num { get; set; }

        public string Time { get; set; }
    }
}
