/*
 * Arguments of ShapeButtonClick: what the button on a slide's shape asks for and its data (for an
 * exam, the file:// path of the cached exam file).
 */
using System;

namespace WelneZo.PPTDocumentViewEventExtends
{
    public class ShapeButtonEventArgs : EventArgs
    {
        public ShapeButtonEventArgs(ShapeActionTypes actionType, string actionData)
        {
            ActionType = actionType;
            ActionData = actionData;
        }

        public ShapeActionTypes ActionType { get; private set; }

        public string ActionData { get; private set; }
    }
}
