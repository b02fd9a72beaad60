/*
 * A route handler that prepares plugin state before the normal MVC pipeline runs. It resolves the
 * plugin named in the route data, registers the request language for localization, and hands MVC a
 * PluginRequestContext that carries the resulting plugin context.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using JALNOREL.Common;
using JALNOREL.Common.Globalization;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.PluginArea;
using Jalnorel.UI.Framework.Services;

namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    /// <summary>
    /// Backend sayfa model'i ile page context olusturuyor
    /// </summary>
    public class PluginRouteHandler : MvcRouteHandler
    {
        #region Methods

        protected override IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            // GetRequiredString throws when controller, action or pluginname is missing from the
            // route data.
            var pageViewModel = new PagePluginViewModel
            {
                Controller = requestContext.RouteData.GetRequiredString("controller"),
                Action = requestContext.RouteData.GetRequiredString("action"),
                PluginName = requestContext.RouteData.GetRequiredString("pluginname")
            };

            var queryStringLanguage = requestContext.HttpContext.Request.QueryString["Language"];

            // The language comes from the "Language" query value and falls back to the configured
            // default; if both are null, the localization model gets a null language.
            if (queryStringLanguage == null && SettingContext.Current.DefaultLanguage != null)
            {
                queryStringLanguage = SettingContext.Current.DefaultLanguage;
            }

            var localizationModel = new LocalizationModel {PluginName = pageViewModel.PluginName, Language = queryStringLanguage};
            CallContext.Current.RegisterObject(localizationModel);

            var plugin = PluginService.Instance.Select(pageViewModel);
            var context = PluginContext.Create(pageViewModel, plugin);

            // MVC's handler is built from this wrapping context rather than the original one, so
            // the controller receives the plugin context.
            var requestContextController = new PluginRequestContext(requestContext.HttpContext, requestContext.RouteData, context);

            return base.GetHttpHandler(requestContextController);
        }

        #endregion
    }
}
