using System;

namespace WelneZo.LogNumAttribute
{
    /// <summary>Usage-statistics code of a class-server action: application, mode, UI area and function numbers.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class LogNumAttribute : Attribute
    {
        public string AppName { get; set; }

        public string OnlineValue { get; set; }

        public string UIType { get; set; }

        public string Fun3 { get; set; }

        public string Fun4 { get; set; }

        public string Description { get; set; }
    }
}
