namespace WelneZo.LogNumAttribute
{
    /// <summary>Record categories that LogCollMessage.GetPathName maps to a file name.</summary>
    public enum LogCollType
    {
        nums,
        sys,
        tbp,
        lesson,
        tes,
        teacherinfo,
        lessondataanalysis
    }
}
