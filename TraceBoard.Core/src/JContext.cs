using TraceBoard.Core.Interface;

namespace TraceBoard.Core
{
    /// <summary>
    /// One request on one connection. The body is read here, at once: JClient reads the next frame
    /// header as soon as JApplication.Execute returns.
    /// </summary>
    public class JContext
    {
        public JContext(JClient client)
        {
            this.Client = client;
            this.Logger = client.Logger;
            this.RequestText = client.GetRequestMessage();
            this.Response = new JResponse(client.Server);
        }

        public JClient Client { get; private set; }

        public ILogger Logger { get; private set; }

        internal string RequestText { get; private set; }

        public JRequest Request { get; internal set; }

        public JResponse Response { get; private set; }
    }
}
