using System.Collections.Generic;
using TraceBoard.Models.Data;

namespace TraceBoard.Models.Activities
{
    public interface IClassDataActivity : IServiceActivity
    {
        /// <summary>
        /// start and active current lession
        /// </summary>
        void Start();

        void SaveUserIp(string connectioinId, string ip);

        string GetUserIp(string connectionId);

        void ClearUserConnection(string connectionId);


        /// <summary>
        /// add teacher into current lession table
        /// </summary>
        /// <param name="teacherData">teacher info</param>
        void AddTeacher(User teacherData);

        /// <summary>
        /// add one user into current lession table
        /// </summary>
        /// <param name="studentData">user data</param>
        void AddStudent(User studentData);

        void AddDuplicatePackage(DuplicatePackage package);

        /// <summary>
        /// update timely question record base on TimelyQuestionRecordID
        /// </summary>
        /// <param name="data">Timely Question Record</param>
        void UpdateTimelyQuestionRecord(TimelyQuestionRecord data);

        void UpdateTimelyQuestion(TimelyQuestionUser data);

        void AddTimelyQuestions(Dictionary<string, int> idSubTypeMapping, int pageNo, string studentToAnswer, int recordState, int s, int illegalCount, long startTime = 0, long endTime = 0);
        void AddTimelyQuestions(Dictionary<string, int> idSubTypeMapping, int pageNo);


        void AddHomeworkStudentResult(PhotoRecordResult result);

        void UpdateStudentHomeworkTimelyTestingResult(PhotoRecordResult result);
        User GetUserState(string stuid);
        void AddGuidanceStudentResult(PhotoRecordResult result);

        void AddScoreCard(TeacherAskQuestionContent askedContent);

        void AddLog(Log logOfUser);

        User InquireStudentInformation(string sid);

        User InquireStudentInformationViaPhoto(string filePath);

        bool IsStudentExist(string userId);

        DuplicatePackage GetDuplicatePackageById(string packageId);

        void UpdateDuplicatePackage(DuplicatePackage package);
    }
}
