using System.Web;
using JALNOREL.Common;
using JALNOREL.Common.Globalization;

namespace Jalnorel.UI.Framework.Initialize
{
    /// <summary>
    /// Registers the request's LocalizationModel at its start, which PluginContext.Current needs:
    /// the Language query value, else the default language. PluginRouteHandler replaces it with
    /// its own.
    /// </summary>
    public class TalnovioResponseModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            context.BeginRequest += (sender, e) =>
            {
                var language = HttpContext.Current.Request.QueryString["Language"] ?? SettingContext.Current.DefaultLanguage;
                CallContext.Current.RegisterObject(new LocalizationModel { Language = language });
            };
        }

        public void Dispose()
        {
        }
    }
}
