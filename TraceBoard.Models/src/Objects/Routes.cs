using System;
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 无线路由列表（routes.xml）
    /// </summary>
    [Serializable]
    public class Routes
    {
        public List<RouteInfomation> routes { get; set; }
    }

    /// <summary>
    /// 无线路由名称和密码
    /// </summary>
    [Serializable]
    public class RouteInfomation
    {
        public string ssid { get; set; }

        public string pwd { get; set; }
    }
}
