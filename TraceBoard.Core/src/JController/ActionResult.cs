namespace TraceBoard.Core.JController
{
    /// <summary>
    /// What an action answers: Data goes to the client as the reply's presp.pdata.
    /// </summary>
    public abstract class ActionResult
    {
        public object Data { get; protected set; }
    }

    public class BooleanJsonResult : ActionResult
    {
        public BooleanJsonResult(bool value)
        {
            this.Data = value;
        }
    }

    public class ObjectJsonResult : ActionResult
    {
        public ObjectJsonResult(object value)
        {
            this.Data = value;
        }
    }
}
