/*
 * Collects wireless router name and password pairs in a dialog and, on confirmation, writes them
 * as XML to the path given at construction and installs them in the shared ClassConfig settings.
 * Each accepted add appends the trimmed name to lv_Routes and a matching RouteInfomation to
 * routes, so both hold entries in the same order. OK saves first, then replaces the config's list,
 * then closes. Cancel closes without touching the file or the config. Save errors are logged
 * rather than thrown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.Serialization;

using TraceBoard.Core;
using TraceBoard.Models.Objects;

namespace TraceBoard.TraceServer
{
    public partial class AddRouteForm : Form
    {
        private string routeConfigFilePath;
        /// <summary>
        /// Starts empty each time the form is created, so a save writes only the entries added
        /// while this dialog is open.
        /// </summary>
        private List<RouteInfomation> routes = new List<RouteInfomation>();

        public AddRouteForm(string filePath)
            : base()
        {
			InitializeComponent();

            // Kept for SaveRoutesToXML; nothing opens this path until OK is clicked.
            this.routeConfigFilePath = filePath;

            this.lb_routeName.Text = Internationality.ResourceCulture.Instance.
                GetString("tracetool_route_001");
            this.lb_pwd.Text = Internationality.ResourceCulture.Instance.
                GetString("tracetool_route_002");
            this.bn_AddRoute.Text = Internationality.ResourceCulture.Instance.
                GetString("tracetool_route_003");
            this.bn_Reset.Text = Internationality.ResourceCulture.Instance.
                GetString("tracetool_route_004");

            this.bn_Ok.Text = Internationality.ResourceCulture.Instance.GetString("tracetool_text_017");
            this.bn_Cancel.Text = Internationality.ResourceCulture.Instance.GetString("tracetool_text_010");
        }

        private void bn_Ok_Click(object sender, EventArgs e)
        {
            // SaveRoutesToXML logs its own failures, so the config is still replaced and the
            // dialog still returns OK when the file write fails.
            SaveRoutesToXML();

            ClassConfig.Instance.RoutesList = new Routes();
            // The config now refers to this form's list object itself.
            ClassConfig.Instance.RoutesList.routes = routes;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void bn_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void bn_AddRoute_Click(object sender, EventArgs e)
        {
            // Whitespace-only names are rejected too: "  " shows the message and nothing is added.
            // The password may be empty.
            if (string.IsNullOrWhiteSpace(tb_routeName.Text))
            {
                MessageBox.Show(Internationality.ResourceCulture.Instance.GetString("tracetool_route_005"));
                return;
            }

            // Trimmed, so " Home " is listed and stored as "Home".
            string ssid = tb_routeName.Text.Trim();
            string pwd = tb_routePwd.Text.Trim();
            this.lv_Routes.Items.Add(ssid);
            AddRoute(ssid, pwd);

            this.tb_routeName.Text = null;
            this.tb_routePwd.Text = null;
        }

        private void SaveRoutesToXML()
        {
            if (routes != null)
            {
                try
                {
                    XmlSerializer xss = new XmlSerializer(typeof(Routes));
                    // FileMode.Create truncates an existing file, so its previous contents are
                    // replaced by the current list.
                    using (FileStream stream = new FileStream(routeConfigFilePath, FileMode.Create))
                    {
                        Routes rs = new Routes();
                        rs.routes = routes;
                        xss.Serialize(stream, rs);
                        stream.Close();
                    }
                }
                catch (System.IO.IOException ex1)
                {
                    JApplication.Current.Logger.Error("序列化路由表IO出错： {0}", ex1.ToString());
                }
                catch (Exception ex2)
                {
                    JApplication.Current.Logger.Error("序列化路由表出错： {0}", ex2.ToString());
                }
            }
        }

        private void AddRoute(string ssid,string pwd)
        {
            if (routes == null)
            {
                routes = new List<RouteInfomation>();
            }

            RouteInfomation route = new RouteInfomation();
            route.ssid = ssid;
            route.pwd = pwd;
            routes.Add(route);
        }

        private void bn_Reset_Click(object sender, EventArgs e)
        {
            // Clears only the two inputs; entries already added stay in lv_Routes and routes.
            this.tb_routeName.Text = null;
            this.tb_routePwd.Text = null;
        }
    }
}
