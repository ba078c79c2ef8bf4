/*
 * Holds one screen-sync message as plain data: integer codes for the primary screen index,
 * broadcast kind and resource kind, a task id string and an array of ScreenInfo entries. Nothing
 * is validated, so unset fields keep the language defaults of zero or null.
 */
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Preview
{
    /// <summary>
    ///     屏幕信息
    /// </summary>
    public class SyncScreenInfo
    {
        #region Properties (5) 

        /// <summary>
        /// 根页面
        /// </summary>
        public int rprimaryscreenindex
        {
            get;
            set;
        }

        /// <summary>
        /// 屏幕广播类型
        /// </summary>
        public int rtype
        {
            get;
            set;
        }

        /// <summary>
        /// 资源类型
        /// </summary>
        public int rtasktype
        {
            get;
            set;
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        public string rtaskid
        {
            get;
            set;
        }

        /// <summary>
        /// 屏幕 
        /// </summary>
        public  ScreenInfo[] rscreens
        {
            // Stays null until assigned, so readers must check it before indexing or taking its
            // length.
            get;
            set;
        }
        #endregion Properties 
    }
}
