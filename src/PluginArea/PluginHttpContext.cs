/*
 * Wraps the live HttpContext but returns a substitute request and response. MVC code running a
 * plugin therefore sees the plugin's rewritten path, query string and method, while every other
 * member comes from the real context. It also carries the PluginContext for code that needs it.
 */
using System.Web;

namespace Jalnorel.UI.Framework.PluginArea
{
    public class PluginHttpContext : HttpContextWrapper
    {
        private readonly HttpRequestBase _httpRequest;
        private readonly HttpResponseBase _httpResponse;

        public PluginContext PluginContext { get; private set; }

        public PluginHttpContext(HttpContext httpContext, HttpRequestBase httpRequest, HttpResponseBase httpResponse, PluginContext pluginContext)
            : base(httpContext)
        {
            _httpRequest = httpRequest;
            _httpResponse = httpResponse;
            PluginContext = pluginContext;
        }

        public override HttpRequestBase Request
        {
            get { return _httpRequest; }
        }

        public override HttpResponseBase Response
        {
            get { return _httpResponse; }
        }

    }
}
