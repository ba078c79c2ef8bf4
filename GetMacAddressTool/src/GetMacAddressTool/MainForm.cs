/*
 * Shows this machine's authorization code. On request it checks the network adapters through
 * LicenseValidater, and only if that passes does it join the CPU ID, a fixed key and the wired
 * card's MAC, encrypt the string, then show and log it. If a check fails, an error box appears and
 * the text box is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using TraceBoard.Internationality;
using FenmeNo.TraceServer;
using HardWareInfo = TraceBoard.Models.License.HardWareInfo;

namespace FenmeNo.GetMacAddressTool
{
    public partial class MainForm : Form
    {

        public MainForm()
        {
            // Must run first because it creates the controls the next lines relabel, which would
            // otherwise still be null.
            InitializeComponent();

            // Replaces the designer's fixed captions with localized strings, so the culture must
            // already be set before this form is constructed.
            this.Text = ResourceCulture.Instance.GetString("tracetool_text_001");
            label1.Text = ResourceCulture.Instance.GetString("mactool_message_004");
            bn_GetMac.Text = ResourceCulture.Instance.GetString("mactool_message_003");
            bn_close.Text = ResourceCulture.Instance.GetString("tracetool_text_004");
        }

        private void bn_close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void bn_GetMac_Click(object sender, EventArgs e)
        {
            tb_MacInfo.Text = "wait...";
            //取CPU信息
            string cpuId = HardWareInfo.Instance.CpuID;

            #region 获取mac地址

            string strKey = "TRACECLASSLICENSE";

            if (ValidateMac())
            {
                // Dashes are stripped, e.g. "00-1A-2B-3C-4D-5E" becomes "001A2B3C4D5E";
                // ValidateMac has just required a wired card without the multiple-card flag.
                string mac = LicenseValidater.GetAvailableWireMac().Replace("-", "");
                string result = Encoder.DESEncrypt(cpuId + strKey + mac);
                tb_MacInfo.Text = result;
                LogerHelper.WriteLog("获取授权码：" + result);
            }
            else
            {
                // ValidateMac has already shown the error box, so only the placeholder text is
                // cleared here.
                tb_MacInfo.Text = string.Empty;
            }


            #endregion
        }

        /// <summary>
        /// 为Mac字符串加'-'分割符
        /// </summary>
        /// <param name="mac"></param>
        /// <returns></returns>
        private string AddDashToMac(string mac)
        {
            if (string.IsNullOrEmpty(mac))
            {
                return "";
            }
            List<string> macList = new List<string>();
            for (int i = 0; i < mac.Length; i += 2)
            {
                macList.Add(mac.Substring(i, 2));
            }
            return string.Join("-", macList.ToArray());
        }

        /// <summary>
        /// 验证Mac地址
        /// </summary>
        private bool ValidateMac()
        {
            bool b = true;
            // The checks run in order, and only the first that fails shows its message. NoNetwork
            // is zero, so it is tested by equality and the others by masking. E.g. 2 (wireless
            // only) fails the wired check, and 9 (wired plus multiple wired) fails the last check.
            NetworkResult result = LicenseValidater.ValidateNetwork();
            if (result == NetworkResult.NoNetwork)
            {
                MessageBox.Show(ResourceCulture.Instance.GetString("mactool_message_002"), "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
                b = false;
            }
            else if ((result & NetworkResult.UseWireNetworkCard) != NetworkResult.UseWireNetworkCard)
            {
                MessageBox.Show(ResourceCulture.Instance.GetString("mactool_message_001"), "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
                b = false;
            }
            else if ((result & NetworkResult.MultiWireNetworkCard) == NetworkResult.MultiWireNetworkCard)
            {
                MessageBox.Show(ResourceCulture.Instance.GetString("mactool_message_005"), "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
                b = false;
            }
            return b;
        }
    }
}
