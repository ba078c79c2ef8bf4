/*
 * Holds the connections drawn so far and turns them into the answer string. Add keeps at most one
 * connection per X value and per Y value. Del drops connections that touch a removed row's
 * controls. GetAns reads the Tag of both controls of each connection, so the tags must be set
 * beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TraceBoard.UI.Controls
{
    public class DrawLineDataList
    {
        List<DrawLineData> lsDrawLineData = new List<DrawLineData>();
        public List<DrawLineData> CurDrawLineData
        {
            get { return lsDrawLineData; }
            set { lsDrawLineData = value; }
        }
        /// <summary>
        /// 添加连线时
        /// </summary>
        /// <param name="temp"></param>
        public void Add(DrawLineData temp)
        {
            // The loop runs backward so RemoveAt does not shift entries that are not yet visited.
            // Any existing connection that shares the new one's X or its Y is dropped before the
            // new one is appended, so a redrawn line replaces the old one instead of duplicating
            // it.
            for (int i = lsDrawLineData.Count - 1; i >= 0; i--)
            {
                if (lsDrawLineData[i].X == temp.X)
                {
                    lsDrawLineData.RemoveAt(i);
                }
                else if (lsDrawLineData[i].Y == temp.Y)
                {
                    lsDrawLineData.RemoveAt(i);
                }
            }
            lsDrawLineData.Add(temp);
        }
        /// <summary>
        /// 删除行的时候
        /// </summary>
        /// <param name="btuName"></param>
        public void Del(String btuName)
        {
            for (int i = lsDrawLineData.Count - 1; i >= 0; i--)
            {
                // The test is a substring match on Name, so every control whose name contains the
                // given row name counts.
                if (lsDrawLineData[i].ConLeft.Name.Contains(btuName) || lsDrawLineData[i].ConRight.Name.Contains(btuName))
                {
                    lsDrawLineData.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// 得到答案
        /// </summary>
        /// <returns></returns>
        public String GetAns()
        {
            String ans = string.Empty;
            List<string> lstemp = new List<string>();
            int C = lsDrawLineData.Count;
            for (int i = 0; i < C; i++)
            {
                // If any left control has no Tag yet, the whole answer is empty instead of
                // partial.
                if (lsDrawLineData[i].ConLeft.Tag == null)
                {
                    return ans;
                }
                lstemp.Add(string.Format("{0}-{1}", lsDrawLineData[i].ConLeft.Tag.ToString(), lsDrawLineData[i].ConRight.Tag.ToString()));
            }
            if (lstemp.Count > 0)
            {
                // The pairs are sorted so the result does not depend on drawing order. Example:
                // "B1-A2" and "A1-B2" become ",A1-B2,B1-A2", and dropping the leading comma gives
                // "A1-B2,B1-A2".
                lstemp.Sort();
                for (int i = 0; i < lstemp.Count; i++)
                {
                    ans += string.Format(",{0}", lstemp[i]);
                }
            }
            if (ans == string.Empty)
            {
                return ans;
            }
            else
            {
               return  ans.Substring(1);
            }
            
        }
        public void Clear()
        {
            // Replaces the list instead of emptying it, so a list obtained earlier through
            // CurDrawLineData keeps its old entries.
            lsDrawLineData = new List<DrawLineData>();
        }
    }
}
