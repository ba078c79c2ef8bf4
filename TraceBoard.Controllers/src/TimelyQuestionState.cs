/*
 * Holds the state of one quick-question round for the classroom: which student grabbed the answer
 * first, which student is being rated, and a scene id that groups the ratings. A single shared
 * instance is exposed through Instance. Changes that need atomicity go through one lock object.
 * ClearState starts a new round with a fresh scene id, and scores given afterwards are stored and
 * averaged under that new id.
 */
using System;
using TraceBoard.Models;

namespace TraceBoard.Controllers
{
    public class TimelyQuestionState
    {
        /// <summary>
        /// _model is created by its static initializer. The constructor stays public, so other code
        /// could still create separate instances.
        /// </summary>
        public static TimelyQuestionState Instance { get { return _model; } } 

        /// <summary>
        /// The constructor replaces this on every ClearState, so readers always see the card of the
        /// current round.
        /// </summary>
        private TimelyQuestionState.ScoreCard scoreCard;

        public TimelyQuestionState()
        {
            // A score card from the start: its getters are read before the first question too.
            ClearState();
        }
        public string SceneId { get { return scoreCard.SceneId; } }

        /// <summary>
        /// Field initializers run before the constructor body, so this lock object exists when the
        /// constructor calls ClearState.
        /// </summary>
        private object sync = new object();
        private string _preemptiveStudentId = string.Empty;
        public string PreemptiveStudentId
        {
            get
            {
                return _preemptiveStudentId;
            }
        }

        private string _timelyQuestionID = string.Empty;
        public string TimelyQuestionID
        {
            get
            {
                return _timelyQuestionID;
            }
        }

        /// <summary>
        /// The id is replaced unconditionally under the lock, and the method always returns true.
        /// </summary>
        public bool SetPTimelyQuestionID(string timelyQuestionID)
        {
            bool bResult = false;

            lock (sync)
            {
                bResult = false;
                _timelyQuestionID = timelyQuestionID;
                bResult = true;
            }

            return bResult;
        }



        /// <summary>
        /// The setter writes the card without taking the lock, unlike SetRemarkedStudent.
        /// </summary>
        public string RemarkedStudentId
        {
            get
            {
                return scoreCard.RemarkStudentId;
            }
            set
            {
                scoreCard.RemarkStudentId = value;
            }
        }

        /// <summary>
        /// Only the first claim after ClearState wins, and the check and the set happen under one
        /// lock. For example, if A and then B call, A gets true, B gets false, and the id stays A.
        /// </summary>
        public bool SetPreemptiveAnswerStudent(string studentId)
        {
            bool bResult = false;

            lock (sync)
            {
                bResult = false;
                if (string.IsNullOrEmpty(_preemptiveStudentId))
                {
                    _preemptiveStudentId = studentId;
                    bResult = true;
                }
            }
            return bResult;
        }


        public bool SetRemarkedStudent(string studentId)
        {
            bool bResult = false;

            lock (sync)
            {
                // ClearState takes the same lock again, which works because Monitor locks are
                // reentrant on the same thread. It also resets the preemptive student and the
                // scene id.
                if (scoreCard == null)
                {
                    ClearState();
                }

                scoreCard.RemarkStudentId = studentId;
                bResult = true;
            }
            return bResult;
        }

        public bool SetScoreOnStudent(string fromstudentId, string toStudent, int score)
        {
            bool bResult = false;

            lock (sync)
            {
                if (scoreCard == null)
                {
                    ClearState();
                }

                // The score is recorded under the current scene id, and the result is whatever
                // Evaluate returns.
                bResult = ClassroomFacade.Instance.ClassRoom.Evaluate("ScoreBetweenStudents", scoreCard.SceneId, fromstudentId, toStudent, score);
            }

            return bResult;
        }

        public bool ClearState()
        {
            bool bResult = false;
            lock (sync)
            {
                scoreCard = new ScoreCard();
                // The "N" format gives 32 hex digits with no hyphens. Ratings under earlier scene
                // ids are left out of this round's average.
                scoreCard.SceneId = Guid.NewGuid().ToString("N");
                scoreCard.RemarkStudentId = string.Empty;
                _preemptiveStudentId = string.Empty;
                bResult = true;
            }

            return bResult;
        }

        public int StatisticsAverageScore()
        {
            // Reads the card without the lock and averages the ratings for the remarked student in
            // the current scene.
            return scoreCard.CaculateAverageScore();
        }

        private class ScoreCard
        {
            public string RemarkStudentId { get; set; }

            public string SceneId { get; set; }


            internal int CaculateAverageScore()
            {
                float value = ClassroomFacade.Instance.ClassRoom.GetEvaluationStatistics(this.SceneId, this.RemarkStudentId);
                // The cast truncates toward zero, so an average of 4.8 is reported as 4.
                return (int)value;
            }
        }

        static TimelyQuestionState _model = new TimelyQuestionState();
    }
}
