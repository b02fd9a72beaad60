/*
 * Wraps the RouteData that the global route table matches for a request. The data can be supplied
 * directly, matched against a live HttpContextBase, or matched against any Uri through a synthetic
 * context. The synthetic request reports only the method, the app-relative path, the path info and
 * the URL, which lets URLs other than the current request be matched.
 */
using System;
using System.Web;
using System.Web.Routing;

namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    public class RouteInfo
    {
        #region Constructors
        public RouteInfo(RouteData data)
        {
            RouteData = data;
        }

        public RouteInfo(HttpContextBase httpContext)
        {
            // GetRouteData returns null when no route in the table matches, so RouteData can be
            // null.
            RouteData = RouteTable.Routes.GetRouteData(httpContext);
        }

        public RouteInfo(Uri uri, string applicationPath)
        {
            RouteData = RouteTable.Routes.GetRouteData(new InternalHttpContext(uri, applicationPath));
        }

        #endregion Constructors

        #region Properties
        public RouteData RouteData { get; private set; }

        #endregion Properties

        #region Private Nested Class

        /// <summary>
        /// Only Request is overridden; any other HttpContextBase member keeps the base behaviour of
        /// throwing NotImplementedException if a route touches it.
        /// </summary>
        private class InternalHttpContext : HttpContextBase
        {
            #region Fields

            private readonly HttpRequestBase _request;

            #endregion Fields

            #region Constructors

            public InternalHttpContext(Uri uri, string applicationPath)
            {
                _request = new InternalRequestContext(uri, applicationPath);
            }

            #endregion Constructors

            #region Properties

            public override HttpRequestBase Request => _request;

            #endregion Properties
        }

        private class InternalRequestContext : HttpRequestBase
        {
            #region Fields
            private readonly string _appRelativePath;
            private readonly string _pathInfo;
            private readonly Uri _url;

            #endregion Fields

            /// <summary>
            /// Always reports GET, so routes constrained to other HTTP methods will not match.
            /// </summary>
            public override string HttpMethod => "GET";

            #region Constructors

            public InternalRequestContext(Uri uri, string applicationPath)
            {
                // PathInfo carries the URI's query string, for example "?a=1".
                _pathInfo = uri.Query;
                _url = uri;
                
                // The application path is removed case-insensitively. For example, "/App/news/1"
                // with applicationPath "/app" gives "/news/1", which is exposed as "~/news/1".
                if (!string.IsNullOrEmpty(applicationPath) && uri.AbsolutePath.StartsWith(applicationPath, StringComparison.OrdinalIgnoreCase))
                {
                    _appRelativePath = uri.AbsolutePath.Substring(applicationPath.Length);
                }
                else
                {
                    _appRelativePath = uri.AbsolutePath;
                }
            }

            #endregion Constructors

            #region Properties

            public override string AppRelativeCurrentExecutionFilePath => "~" + _appRelativePath;

            public override string PathInfo => _pathInfo;

            public override Uri Url => _url;

            #endregion Properties
        }

        #endregion Private Nested Class
    }
}
