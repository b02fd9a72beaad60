using System.Web;

[assembly: PreApplicationStartMethod(typeof(Example.Host.NoUrlRewriteModule), "Register")]

namespace Example.Host
{
    /// <summary>
    /// fastcgi-mono-server4 answers "" rather than null for a server variable it lacks, so ASP.NET
    /// Web Pages takes every request for one rewritten by IIS's URL Rewrite module and rebases the
    /// URLs it generates on the raw URL. A plugin's request path is "/plugins/", so its links and
    /// redirects would come out wrong. This host says that no request was rewritten.
    /// </summary>
    public class NoUrlRewriteModule : IHttpModule
    {
        public static void Register()
        {
            HttpApplication.RegisterModule(typeof(NoUrlRewriteModule));
        }

        public void Init(HttpApplication application)
        {
            application.BeginRequest += (sender, e) => ((HttpApplication)sender).Context.Items["IIS_WasUrlRewritten"] = "false";
        }

        public void Dispose()
        {
        }
    }
}
