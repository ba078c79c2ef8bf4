/*
 * Protocol numbers for cloud requests; CloudRequestData casts the chosen member to int and sends
 * it as the rpid field of the JSON message.
 */
namespace TraceBoard.Models.CloudProxy
{
    public enum CloudRequestCommandType
    {
        /// <summary>
        /// GetSid is the only command for which CloudRequestData does not require, or send, an
        /// rsid.
        /// </summary>
        GetSid = 0,

        GetMaterial = 1,

        GetMaterialHall = 2,

        GetLessonPlans = 3,

        GetClasses = 4,

        AddHomework = 5,

        GetHomeworks = 6,

        GetHomeworkDetail = 7,

        GetMyHomeworkStatus = 8,

        UploadHomeworkResult = 9,

        GetQuestions = 10,

        GetPrising = 11,

        GetAllColleagues = 12,

        AddShareToTeahers = 13,

        GetSharedToTeachersMaterials = 14,

        GetTeacherShareResources = 15,

        AddResourceToMyMaterial = 16,

        RemoveSharedMaterials = 17,

        NotifyPrisingMessage = 18,

        GetPublicationTypes = 19,

        SetVersionInfo = 20,

        GetVersionInfo = 21,

        GetStudents = 22,

        GetStudentPrising = 23,

        ReceiveQrCode = 24,

        GetMyPersonalLessons = 25,

        AddResourceToPersonalInMaterial = 26,

        LoginBySys = 27,

        /// <summary>
        /// Values run contiguously from 0 to 28; renumbering a member changes the number that goes
        /// out.
        /// </summary>
        GetTeachers = 28
    }
}
