/*
 * Sets up the ASP.NET application's URL routing when the application starts. It maps five short,
 * extensionless paths to handler files, so clients call "status", "ver", "geturl", "clear" and
 * "result" instead of the handler file names. Every other lifecycle handler here is empty.
 */
using System;
using ExamStatisServer.Data;
using ExamStatisServer.Utility;
using System.Web;
using System.Web.Routing;

namespace ExamStatisServer
{
    public class Global : System.Web.HttpApplication
    {

        protected void Application_Start(object sender, EventArgs e)
        {
            // Runs once when the application starts, so the routes exist before the first request
            // is matched.
            RegisterRoutes(RouteTable.Routes);
        }

        protected void Session_Start(object sender, EventArgs e)
        {

        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {

        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }

        protected void Application_Error(object sender, EventArgs e)
        {

        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {

        }

        public static void RegisterRoutes(RouteCollection routeCollection)
        {
            // Each call takes a route name, a URL pattern and a target virtual path. Route names
            // must be unique in the collection, because adding a duplicate name throws.
            routeCollection.MapPageRoute("RouteForCustomerStatus", "status", "~/statusHandler.ashx");
            routeCollection.MapPageRoute("RouteForCustomerVer", "ver", "~/verHandler.ashx");
            routeCollection.MapPageRoute("RouteForCustomerGeturl", "geturl", "~/geturlHandler.ashx");
            routeCollection.MapPageRoute("RouteForCustomerClear", "clear", "~/Clear.ashx");
            routeCollection.MapPageRoute("RouteForCustomerResult", "result", "~/result.ashx");
        }
    }
}
