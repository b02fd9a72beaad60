using System.Web;

namespace Example.Host
{
    /// <summary>
    /// A plain IHttpHandler the example serves through RouteRegister.RegisterHandler.
    /// </summary>
    public class PingHandler : IHttpHandler
    {
        public bool IsReusable => false;

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.Write("pong " + context.Request.QueryString["name"]);
        }
    }
}
