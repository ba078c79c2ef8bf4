/*
 * Serializable holder that groups one section's question items, each an AnswerItem, under its
 * integer section number.
 */
using System;
using System.Collections.Generic;

namespace TraceBoard.Models.CloudProxy.Objects
{
    [Serializable]
    public class Answer
    {
        /// <summary>
        /// 大题序号
        /// </summary>
        public int anmaincode { get; set; }

        /// <summary>
        /// 大题下属题目
        /// </summary>
        public List<AnswerItem> anmainitem { get; set; }
    }
}
