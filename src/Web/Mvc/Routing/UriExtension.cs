/*
 * Route lookup helpers that match the global route table again against an HTTP context instead of
 * reading route data already attached to the caller. Each overload that has no explicit URL uses
 * either HttpContext.Current or the controller context held in Page_Context.Current.
 */
using System;
using System.Web;
using System.Web.Routing;
using JALNOREL.Common.Helper;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Controllers;
using JALNORELServiceLibrary;

namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    public static class UriExtension
    {
        #region Methods

        public static bool IsRouteMatch(this Uri uri, string controllerName, string actionName)
        {
            var httpContext = new HttpContextWrapper(HttpContext.Current);
            var routeInfo = new RouteInfo(httpContext);
            // Matches against HttpContext.Current; a page served through TalnovioRoute yields
            // ("Page", "Entry"). It throws when no route matches or when the controller or action
            // value is missing.
            return routeInfo.RouteData.Values["controller"].ToString() == controllerName && routeInfo.RouteData.Values["action"].ToString() == actionName;
        }
     
        public static string GetRouteValue(this RouteData routeData, string parameterName)
        {
            var routeInfo = new RouteInfo(Page_Context.Current.ControllerContext.HttpContext);

            // Trailing slashes are trimmed, so "news/item/" becomes "news/item"; a missing value
            // gives null.
            return routeInfo.RouteData.Values[parameterName] == null ? null : routeInfo.RouteData.Values[parameterName].ToString().TrimEnd('/');
        }

        public static RouteData GetRouteData(this RequestContext requestContext)
        {
            return GetRouteData(requestContext, Page_Context.Current.ControllerContext.HttpContext);
        }

        public static RouteData GetRouteData(this RequestContext requestContext, HttpContextBase httpContextBase)
        {
            return new RouteInfo(httpContextBase).RouteData;
        }

        public static RouteData GetRouteData(this RequestContext requestContext, string url)
        {
            // A "~" is prefixed, so url should start with "/": "/news" becomes "~/news".
            return RouteValuesHelpers.GetRouteDataByUrl("~" +url);
        }

        #endregion Methods
    }
}
