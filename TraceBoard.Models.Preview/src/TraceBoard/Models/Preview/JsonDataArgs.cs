using System;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Preview
{
    /// <summary>
    /// A result tile's data and task type, sent when the tile is clicked.
    /// </summary>
    public class JsonDataArgs : EventArgs
    {
        public JsonDataArgs(object data, LessionPreviewType type)
        {
            Data = data;
            Type = type;
        }

        public object Data { get; private set; }

        public LessionPreviewType Type { get; private set; }
    }
}
