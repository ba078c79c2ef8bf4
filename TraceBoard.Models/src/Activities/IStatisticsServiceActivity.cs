/*
 * Declares what a statistics service host offers. It builds page URLs for a paper by chart or
 * detail page type and review URLs for a student's paper or question. It also sends paper status
 * events with a time and an object payload, reports its version and clears.
 */
using System;
using TraceBoard.Models.Plugins;

namespace TraceBoard.Models.Activities
{
    public enum StatisticsServicePageType
    {
        SPChart = 1,
        PaperAccuracyChart = 2,
        QuestionAccuracyChart = 3,
        ProcessChart = 4,
        ScoreChart = 5,
        StatusChart = 6,
        StudentHistoryDetail = 7
    }

    public enum StatusType
    {
        Send = 1,
        Next = 2,
        Prev = 3,
        Handin = 4,
        Collect = 5
    }

    public interface IStatisticsServiceActivity : IHost
    {
        /// <summary>
        /// questionId defaults to an empty string, so callers can leave it out for page types not
        /// tied to one question.
        /// </summary>
        string GetUrl(string paperId, StatisticsServicePageType pageType, string questionId = "");

        bool SendStatus(string paperId, StatusType statusType, DateTime time, object data);

        string GetVersion();

        string GetPaperReviewUrl(string lessonId, string studentId, string paperId);

        string GetPaperQuestionReviewUrl(string lessonId, string studentId, string paperId, string questionId);

        void Clear();
    }
}
