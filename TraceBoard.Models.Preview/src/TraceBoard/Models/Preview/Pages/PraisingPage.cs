/*
 * Shows a praise message in a PriseForm25 on the host's UI thread. One form is reused across calls
 * and receives the text, a numeric code and an optional audio file name.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Pages.Forms.V25;
using TRACEBoard.Logger;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 表扬预览页面
    /// </summary>
    public class PraisingPage : PreviewPageBase<PriseForm25>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PraisingPage(IPreviewActivity activity)
            : base(activity)
        {
        }

        /// <summary>
        /// 预览的类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.Praising; }
        }

        /// <summary>
        /// 打开表扬窗体
        /// 0:表扬文字 1:表扬页面呈现次数(500/1000) 2:音频文件名称
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                () =>
                {
                    // args[0] is the required text. args[1] is an int code that defaults to 1, and
                    // args[2] an audio name that defaults to empty. For example, args { "Well
                    // done", 500 } gives code 500 and no audio.
                    string voice = string.Empty;
                    int code = 1;
                    if (args.Length > 1)
                    {
                        code = (int)args[1];
                    }
                    if (args.Length >= 3)
                    {
                        voice = (string)args[2];
                    }

                    if (Page == null)
                    {
                        Page = new PriseForm25();
                    }
                    // Show runs before OnShow on every call, so a hidden reused form reappears
                    // before the new text is applied.
                    Page.Show();
                    Page.OnShow((string)args[0], code, voice);
                }), null);


        }

    }
}
