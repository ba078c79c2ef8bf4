using System;
using System.Collections.Concurrent;
using System.IO;
using TraceBoard.Tests.Core;
using TraceBoard.Vote;
using Xunit;

namespace TraceBoard.Tests.Vote
{
    /// <summary>
    /// The type-1 receiver as TraceBoard.Controllers's VoteController drives it (VoteOperator, votetype from the
    /// config), with card presses written to the SWHidApi stand-in's input file. In the class
    /// server's collection: the controllers' tests (tests/Controllers) open the same receiver.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class VoteType1Tests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan Silence = TimeSpan.FromMilliseconds(600);
        private readonly string input = Path.Combine(Path.GetTempPath(), "SWHidApi-" + Guid.NewGuid().ToString("N") + ".input");
        private readonly BlockingCollection<string> presses = new BlockingCollection<string>();

        public VoteType1Tests()
        {
            Environment.SetEnvironmentVariable("SWHID_INPUT", input);
            VoteOperator.Instance.OpenDevice();
            VoteOperator.Instance.SetCallBackDelegate(Record);
        }

        public void Dispose()
        {
            VoteOperator.Instance.CloseDevice();
            File.Delete(input);
        }

        private void Record(string cardid, string answer)
        {
            presses.Add(cardid + " " + answer);
        }

        private void Press(string line)
        {
            File.AppendAllText(input, line + "\n");
        }

        private string NextPress(TimeSpan timeout)
        {
            return presses.TryTake(out string press, timeout) ? press : null;
        }

        [Fact]
        public void APressGivesTheCardsTenDigitNumberAndItsKey()
        {
            Press("7A120 B");

            Assert.Equal("0000500000 B", NextPress(Wait));
        }

        [Fact]
        public void AMessageWithoutKeyPressesIsDroppedAndTheNextPressStillArrives()
        {
            VoteType1Helper helper = new VoteType1Helper();
            helper.SetCallBackDelegate(Record);

            helper.ProcessDelegate(2, 0, "{\"DevSN\":\"1\",\"AnswerKey\":[]}");
            helper.ProcessDelegate(2, 0, "{\"DevSN\":\"1\",\"AnswerKey\":[{\"ID\":\"7A120\",\"Key\":\"B\"}]}");

            Assert.Equal("0000500000 B", NextPress(Wait));
        }

        [Fact]
        public void ClosingFromTheCallbackEndsTheRoundAndTheDeviceOpensAgain()
        {
            VoteOperator.Instance.SetCallBackDelegate((cardid, answer) =>
            {
                Record(cardid, answer);
                VoteOperator.Instance.CloseDevice();
            });
            Press("1F A");
            Press("2F B");

            Assert.Equal("0000000031 A", NextPress(Wait));
            Assert.Null(NextPress(Silence));

            VoteOperator.Instance.OpenDevice();
            VoteOperator.Instance.SetCallBackDelegate(Record);
            Press("3F C");
            Assert.Equal("0000000063 C", NextPress(Wait));
        }

        [Fact]
        public void APulledOutReceiverIsClosedAndOpensAgain()
        {
            Press("pulled-out");
            Press("1 A");

            Assert.Null(NextPress(Silence));

            VoteOperator.Instance.OpenDevice();
            VoteOperator.Instance.SetCallBackDelegate(Record);
            Press("2 B");
            Assert.Equal("0000000002 B", NextPress(Wait));
        }
    }
}
