/*
 * The record files a lesson leaves for the usage statistics (LogCollType.teacherinfo and
 * LogCollType.lessondataanalysis): the school and teacher, and per student how many of the tasks of
 * each kind were due and handed in, with the size (or playing time) of what was handed in.
 */
using System.Collections.Generic;

namespace WelneZo.LogNumAttribute
{
    public class LogCollHead
    {
        public string H01 { get; set; }
        public string H02 { get; set; }
        public string H03 { get; set; }
    }

    /// <summary>
    /// T01 school id, T02 school name, T03 teacher id, T04 teacher name, T05 teacher number.
    /// </summary>
    public class TeacherInfo
    {
        public TeacherInfo()
        {
            Head = new LogCollHead();
            Body = new TeacherInfoBody();
        }

        public LogCollHead Head { get; set; }
        public TeacherInfoBody Body { get; set; }
    }

    public class TeacherInfoBody
    {
        public string T01 { get; set; }
        public string T02 { get; set; }
        public string T03 { get; set; }
        public string T04 { get; set; }
        public string T05 { get; set; }
    }

    /// <summary>
    /// Trace01: self study (E01 in or after class, E02 before class); Trace02: exercises (S01),
    /// self tests (S02), papers (S03); Trace03: photos (F01), recordings (F02), choices (F03);
    /// Trace04: school (G01), class (G02), students (G03, G04), G05, lesson length in ms (G06).
    /// </summary>
    public class LessionDataAnalysis
    {
        public LessionDataAnalysis()
        {
            Head = new LogCollHead();
            Body = new LessionDataAnalysisBody();
        }

        public LogCollHead Head { get; set; }
        public LessionDataAnalysisBody Body { get; set; }
    }

    public class LessionDataAnalysisBody
    {
        public LessionDataAnalysisBody()
        {
            Trace01 = new SelfStudyData();
            Trace02 = new ExerciseData();
            Trace03 = new TimelyQuestionData();
            Trace04 = new LessionData();
        }

        public SelfStudyData Trace01 { get; set; }
        public ExerciseData Trace02 { get; set; }
        public TimelyQuestionData Trace03 { get; set; }
        public LessionData Trace04 { get; set; }
    }

    public class SelfStudyData
    {
        public List<StuData> E01 { get; set; } = new List<StuData>();
        public List<StuData> E02 { get; set; } = new List<StuData>();
    }

    public class ExerciseData
    {
        public List<StuData> S01 { get; set; } = new List<StuData>();
        public List<StuData> S02 { get; set; } = new List<StuData>();
        public List<StuData> S03 { get; set; } = new List<StuData>();
    }

    public class TimelyQuestionData
    {
        public List<StuData> F01 { get; set; } = new List<StuData>();
        public List<StuData> F02 { get; set; } = new List<StuData>();
        public List<StuData> F03 { get; set; } = new List<StuData>();
    }

    public class LessionData
    {
        public string G01 { get; set; }
        public string G02 { get; set; }
        public int G03 { get; set; }
        public int G04 { get; set; }
        public int G05 { get; set; }
        public long G06 { get; set; }
    }

    /// <summary>
    /// One student: tasks due, tasks handed in, and what was handed in.
    /// </summary>
    public class StuData
    {
        public string StuID { get; set; }
        public int ShouldNum { get; set; }
        public int FinalNum { get; set; }
        public List<object> FileData { get; set; } = new List<object>();
    }

    public class WindowsFileModel
    {
        public long FileSize { get; set; }
    }

    public class VideoVoiceFileModel
    {
        public int PlayTime { get; set; }
    }
}
