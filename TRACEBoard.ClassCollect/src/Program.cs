/*
 * Gathers a machine fingerprint and some environment details and reports them in one GET request
 * to a configured web endpoint, after first retrying earlier failed reports. Main calls
 * ReloadCache first, which passes each query string held by Config back through UploadData. It
 * then builds the report from the command-line arguments, a DES-encrypted CPU ID joined with the
 * wired MAC, the chosen network card's IP, the OS version string and the primary screen size.
 * UploadData treats a reply of ok as success. Any other reply, or an exception, hands the query
 * string to Config so a later run can retry it.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Configuration;
using FenmeNo.ClassCollect.LicenseValidatePack;
using TraceBoard.Models.License;

namespace FenmeNo.ClassCollect
{
    class Program
    {
        /// <summary>
        /// Any exception thrown while collecting data is only logged, so that run sends no report
        /// and saves no retry entry.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {

                // Runs before the new report is built. A replay that fails again goes through
                // UploadData's failure branch and is saved once more.
                ReloadCache();
                // These defaults hold when arguments are missing. On this path userid stays empty
                // and ismobile and islogout are fixed to "false".
                string appname = "智动课堂"; string appversion = "1.0.0.0"; string domain = string.Empty; string userid = string.Empty;
                string channelname = string.Empty;
                string connType = "00";
               
                string ip = string.Empty;
                string clientid = string.Empty;
                 
                string os = string.Empty;
                string screen = string.Empty;

                string ismobile = "false";
                string islogout = "false";

                //处理客户端传进来的参数
                if (args.Length >= 2)
                {
                    // Arguments are positional, and the name and version are taken only when both
                    // are present, so a single argument is ignored. For example, args
                    // {"A","2.0","d"} set domain to "d", while channelname stays empty and
                    // connType stays "00".
                    appname = args[0]; appversion = args[1];
                    if (args.Length >= 3)
                    {
                        domain = args[2];
                    }
                    if (args.Length >= 4)
                    {
                        channelname = args[3];
                    }
                    if (args.Length >= 5)
                    {
                        connType = args[4];
                    }
                }

                // A blank or whitespace-only fifth argument falls back to "00". Other values are
                // passed on untrimmed.
                if (connType.Trim().Length <= 0)
                {
                    connType = "00";
                }

                //计算CPUID
                var cpuid = HardWareInfo.Instance.CpuID;
                //计算本机有线网卡
                var avaliableMac = LicenseValidate.GetAvailableWireMac().Replace("-", "");

                // The CPU ID is concatenated with the hyphen-free MAC and then encrypted, so the
                // same hardware yields the same clientid.
                clientid = Encoder.DESEncrypt(cpuid + avaliableMac);

                //优先获取授权的正在使用的有线网卡，如果拿不到，那么取第一个可用网卡，如果也拿不到，则说明没有正在运行的网卡
                NetworkCard nwCard = Util.GetAuthNetworkCard();
                // The fallback is used when no PCI-type card exists or the card found has no
                // preferred IPv4 address. The fallback also accepts wireless cards, and if it
                // fails too, ip stays empty.
                if (nwCard == null || nwCard.IpAddress == null)
                {
                    nwCard = Util.GetFirstAvaliableWireCard();
                }
                ip = nwCard == null ? string.Empty : nwCard.IpAddress;
                os = System.Environment.OSVersion.VersionString;
                // Joins the width and height with an asterisk, for example "1920*1080".
                screen = Screen.PrimaryScreen.Bounds.Width + "*" + Screen.PrimaryScreen.Bounds.Height;
                // connType is passed as iinum, which is sent as siteid.
                UploadData(clientid, appname, appversion, domain, userid, ip, channelname, os, screen, ismobile, islogout, connType);
            }
            catch (Exception ee)
            {
                LogerHelper.WriteLog(ee.Message);
            }


        }
        /// <summary>
        /// A non-empty par is sent as it is and the other parameters are ignored. ReloadCache
        /// relies on this to replay saved query strings.
        /// </summary>
        private static void UploadData(string clientid, string appname, string appver, string domain, string userid, string ip, string channelname, string os, string screen, string ismobile, string islogout, string iinum, string par = "")
        {
            string retStr = string.Empty;
            string url = string.Empty;
            // Keeps only the first two characters, so "0123" becomes "01". Shorter values pass
            // unchanged.
            if (iinum.Length >= 2)
            {
                iinum = iinum.Substring(0, 2);
            }
            try
            {
                string webinterface = ConfigurationManager.AppSettings["webinterface"];

                if (par.Length == 0)
                {
                    par = string.Format("clientid={0}&appname={1}&appversion={2}&domain={3}&userid={4}&ip={5}&channelname={6}&os={7}&screen={8}&ismobile={9}&islogout={10}&siteid={11}", clientid, appname, appver, domain, userid, ip, channelname, os, screen, ismobile, islogout, iinum);
                }
                // The configured base address followed by the query string.
                url = string.Format("{0}?{1}", webinterface, par);


                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                request.ContentType = "text/json; charset=utf-8";
                request.Method = "GET";
                using (System.Net.WebResponse response = request.GetResponse())
                {
                    //处理响应数据,将响应流读入一个String类型变量
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            retStr = reader.ReadToEnd();
                        }
                    }
                }

            }
            catch
            {
                // A network or read error becomes an empty reply, which sends it down the failure
                // path.
                retStr = "";
            }
            // Surrounding whitespace and any double quotes are stripped first, so both ok and "ok"
            // count as success.
            if (retStr.Trim().Replace("\"", "") == "ok")
            {
                Console.Error.WriteLine("数据上传成功:" + url);
            }
            else
            {
                //上传错误数据写入本地日志文件，后期上传
                Config.Instance.SaveErrorDataToFile(par);
                LogerHelper.WriteLog("数据上传失败:" + url);
                Console.Error.WriteLine("数据上传失败:" + url);
            }


        }
        /// <summary>
        /// 重新上传之前上传失败的数据
        /// </summary>
        private static void ReloadCache()
        {
            // Each stored entry is passed as par, with every other argument empty.
            foreach (string par in Config.Instance.TakeErrorData())
            {
                UploadData("", "", "", "", "", "", "", "", "", "", "", "", par);
            }
        }
    }
}
