using Jalnorel.UI.Framework.PluginArea;
using JALNOREL.Common.Runtime;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Jalnorel.UI.Framework.Helper
{
    /// <summary>
    /// Plugin Helper Extension methodları
    /// </summary>
    public static class PluginViewHelperExtension
    {
        /// <summary>
        /// plugin Html Html Extension metodudur.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">PluginHtml extension method can only be use in Plugin</exception>
        public static HtmlHelper PluginHtml(this HtmlHelper htmlHelper)
        {
            // Throws unless the view runs inside a plugin request, so the cast on the next line
            // cannot fail.
            CheckContext(htmlHelper.ViewContext.RequestContext);

            PluginRequestContext context = (PluginRequestContext)htmlHelper.ViewContext.RequestContext;

            // The returned helper builds links from the plugin's own route table instead of the
            // site-wide one, while keeping the current view context and view data.
            return new PluginHtmlHelper(htmlHelper.ViewContext,
                                        htmlHelper.ViewDataContainer,
                                        context.PluginContext.RouteTable);
        }

        /// <summary>
        /// Checks the context.
        /// </summary>
        /// <param name="requestContext">The context.</param>
        /// <exception cref="System.Exception">PluginHtml extension method can only be use in Plugin</exception>
        private static void CheckContext(RequestContext requestContext)
        {
            // Every public helper in this class calls this first. A plain RequestContext means the
            // helper was used in a view that is not part of a plugin.
            if (!(requestContext is PluginRequestContext))
            {
                throw new Exception("PluginHtml extension method can only be use in Plugin");
            }
        }

        /// <summary>
        /// Plugins the HTML.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">PluginHtml extension method can only be use in Plugin</exception>
        public static PluginHtmlHelper<TModel> PluginHtml<TModel>(this HtmlHelper<TModel> htmlHelper)
        {
            // Same guard and cast as the non-generic overload. The typed helper keeps model-based
            // expression helpers working against the plugin routes.
            CheckContext(htmlHelper.ViewContext.RequestContext);

            PluginRequestContext context = (PluginRequestContext)htmlHelper.ViewContext.RequestContext;

            return new PluginHtmlHelper<TModel>(htmlHelper.ViewContext,
                                                htmlHelper.ViewDataContainer,
                                                context.PluginContext.RouteTable);
        }

        /// <summary>
        /// Plugins the URL.
        /// </summary>
        /// <param name="urlHelper">The URL helper.</param>
        /// <returns></returns>
        public static UrlHelper PluginUrl(this UrlHelper urlHelper)
        {
            // URLs from the returned helper resolve against the plugin route table, but they still
            // use the request context of the current page.
            CheckContext(urlHelper.RequestContext);
            PluginRequestContext context = (PluginRequestContext)urlHelper.RequestContext;

            return new UrlHelper(urlHelper.RequestContext, context.PluginContext.RouteTable);
        }

        /// <summary>
        /// Post Url Helper
        /// </summary>
        /// <param name="htmlHelper">The html helper.</param>
        /// <returns></returns>
        public static IHtmlString PostUrl(this HtmlHelper htmlHelper)
        {
            // Action, controller and plugin name are passed on as null. How each one is filled in
            // is decided by PluginHtmlHelper.PostUrl.
            return PostUrl(htmlHelper, null, null, null);
        }

        /// <summary>
        /// Creates the URL to post to.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public static IHtmlString PostUrl(this HtmlHelper htmlHelper, string action)
        {
            return PostUrl(htmlHelper, action, null, null);
        }

        /// <summary>
        /// Posts the URL.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <param name="action">The action.</param>
        /// <param name="controller">The controller.</param>
        /// <returns></returns>
        public static IHtmlString PostUrl(this HtmlHelper htmlHelper, string action, string controller)
        {
            return PostUrl(htmlHelper, action, controller, null);
        }

        /// <summary>
        /// Posts the URL.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <param name="action">The action.</param>
        /// <param name="controller">The controller.</param>
        /// <param name="pluginName">Name of the plugin.</param>
        /// <returns></returns>
        public static IHtmlString PostUrl(this HtmlHelper htmlHelper, string action, string controller, string pluginName)
        {
            // A short-lived PluginHtmlHelper is built only to reach its PostUrl. The plugin
            // request context is handed to it so the URL can name the owning plugin.
            CheckContext(htmlHelper.ViewContext.RequestContext);

            PluginRequestContext context = (PluginRequestContext)htmlHelper.ViewContext.RequestContext;

            PluginHtmlHelper helper = new PluginHtmlHelper(htmlHelper.ViewContext,
                                                            htmlHelper.ViewDataContainer,
                                                            context.PluginContext.RouteTable);
            return helper.PostUrl(context, action, controller, pluginName);
        }

        /// <summary>
        /// Plugins the ajax.
        /// </summary>
        /// <param name="ajaxHelper">The ajax helper.</param>
        /// <returns></returns>
        public static AjaxHelper PluginAjax(this AjaxHelper ajaxHelper)
        {
            // Ajax links and forms from the returned helper resolve against the plugin route
            // table.
            CheckContext(ajaxHelper.ViewContext.RequestContext);

            PluginRequestContext context = (PluginRequestContext)ajaxHelper.ViewContext.RequestContext;

            return new AjaxHelper(ajaxHelper.ViewContext, ajaxHelper.ViewDataContainer, context.PluginContext.RouteTable);
        }

        /// <summary>
        /// Plugins the ajax.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="ajaxHelper">The ajax helper.</param>
        /// <returns></returns>
        public static AjaxHelper<TModel> PluginAjax<TModel>(this AjaxHelper<TModel> ajaxHelper)
        {
            // Same guard as the non-generic overload. The model type is carried over so typed Ajax
            // helpers keep working.
            CheckContext(ajaxHelper.ViewContext.RequestContext);

            PluginRequestContext context = (PluginRequestContext)ajaxHelper.ViewContext.RequestContext;

            return new AjaxHelper<TModel>(ajaxHelper.ViewContext, ajaxHelper.ViewDataContainer, context.PluginContext.RouteTable);
        }
    }
}
