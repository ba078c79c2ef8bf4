using System;
using System.Collections.Concurrent;
using System.IO;
using Newtonsoft.Json.Linq;
using TraceBoard.Vote;
using TraceBoard.Vote.HSJC;
using Xunit;

namespace TraceBoard.Tests.Vote
{
    /// <summary>
    /// The answer-collection receiver as TraceBoard.Models.Preview's TeacherTaskExamForm drives it (VoteHelperHSJC), with
    /// card answers written to the AnswersCollectionSDK stand-in's input file.
    /// </summary>
    public class VoteHelperHSJCTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan Silence = TimeSpan.FromMilliseconds(600);
        private readonly string input = Path.Combine(Path.GetTempPath(), "AnswersCollectionSDK-" + Guid.NewGuid().ToString("N") + ".input");
        private readonly BlockingCollection<Tuple<AnswersCollection.CALLBACK_MSG, int, string>> messages = new BlockingCollection<Tuple<AnswersCollection.CALLBACK_MSG, int, string>>();

        public VoteHelperHSJCTests()
        {
            Environment.SetEnvironmentVariable("ANSWERS_COLLECTION_INPUT", input);
            VoteHelperHSJC.Instance.StartVote();
            VoteHelperHSJC.Instance.VoteCallbackEvent += Record;
        }

        public void Dispose()
        {
            VoteHelperHSJC.Instance.VoteCallbackEvent -= Record;
            VoteHelperHSJC.Instance.TB_CloseDevice();
            File.Delete(input);
        }

        /// <summary>
        /// Answers as TraceBoard.Models.Preview's handler takes them; a pulled-out receiver is stopped and closed from
        /// inside the callback, as that handler does.
        /// </summary>
        private void Record(int device, AnswersCollection.CALLBACK_MSG msg, int param1, string param2)
        {
            messages.Add(Tuple.Create(msg, param1, param2));
            if (msg == AnswersCollection.CALLBACK_MSG.MSG_PULLEDOUT)
            {
                VoteHelper.Instance.TB_Stop(device);
                VoteHelper.Instance.TB_CloseDevice(device);
            }
        }

        private void Press(string line)
        {
            File.AppendAllText(input, line + "\n");
        }

        private Tuple<AnswersCollection.CALLBACK_MSG, int, string> NextMessage(TimeSpan timeout)
        {
            return messages.TryTake(out var message, timeout) ? message : null;
        }

        [Fact]
        public void AnAnswerArrivesAsAnswerDataWithTheCardAndItsAnswer()
        {
            Press("0012345678 A B");

            var message = NextMessage(Wait);
            Assert.Equal(AnswersCollection.CALLBACK_MSG.MSG_ANSWER_DATA, message.Item1);
            Assert.True(message.Item2 > 0);
            var answer = (JObject)JArray.Parse(message.Item3)[0];
            Assert.Equal("0012345678", (string)answer["CardID"]);
            Assert.Equal("A B", (string)answer["Answer"]);
        }

        [Fact]
        public void APulledOutReceiverIsClosedFromItsCallbackAndStartsAgain()
        {
            Press("pulled-out");
            Press("0000000001 A");

            Assert.Equal(AnswersCollection.CALLBACK_MSG.MSG_PULLEDOUT, NextMessage(Wait).Item1);
            Assert.Null(NextMessage(Silence));

            VoteHelperHSJC.Instance.StartVote();
            Press("0000000002 C");
            Assert.Equal("[{\"CardID\":\"0000000002\",\"Answer\":\"C\"}]", NextMessage(Wait).Item3);
        }
    }
}
