/*
 * Runs the controller actions of the plugins embedded in a page as if each one were its own MVC
 * request. ExecutePluginControllerAction walks the page's plugins in Order and calls InvokeAction
 * for each. InvokeAction builds a plugin-specific HTTP context, request and route data, creates
 * the controller through the current factory, and runs the action without executing its result.
 * The invoked contexts are stored by plugin Id in Page_Context.Current.PluginResults and rendered
 * later through ExecuteActionResult. In both invoke and execute, a failure comes back as a context
 * carrying the exception rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using JALNOREL.Common.Exceptions;
using JALNOREL.Common.Extension;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Extension;
using Jalnorel.UI.Framework.Services;

namespace Jalnorel.UI.Framework.PluginArea
{
    public static class PluginExecutor
    {
        public static PluginActionInvokedContext InvokeAction(ControllerContext controllerContext, PagePluginViewModel pagePlugin)
        {
            PluginActionInvokedContext result;
            try
            {
                var httpContext = HttpContext.Current;
                var pluginName = pagePlugin.PluginName;
                var plugin = PluginService.Instance.Select(pagePlugin);
                var pluginContext = PluginContext.Create(pagePlugin, plugin);

                // When a POST's posturl targets this plugin, PluginHttpRequest rewrites
                // pluginContext.PagePlugin's name, controller and action. That is why the name is
                // compared again below.
                var httpRequest = new PluginHttpRequest(httpContext.Request, pluginContext); // Initialize plugin request

                // If the request switched the plugin name, the plugin is selected again by the new
                // name and the context is rebuilt around it.
                if (pluginContext.PagePlugin.PluginName != pluginName)
                {
                    plugin = PluginService.Instance.Select(new PagePluginViewModel()
                    {
                        PluginName = pluginContext.PagePlugin.PluginName
                    });
                    pluginContext = PluginContext.Create(pagePlugin, plugin);
                }

                var httpResponse = new HttpResponseWrapper(httpContext.Response);

                var pluginHttpContext = new PluginHttpContext(httpContext, httpRequest, httpResponse, pluginContext);

                // Routes are matched against the plugin's own route table. The path seen there is
                // the plugin URL, not the page URL.
                var pluginRouteData = pluginContext.RouteTable.GetRouteData(pluginHttpContext);

                var pluginRequestContext = new PluginRequestContext(pluginHttpContext, pluginRouteData, pluginContext)
                {
                    PageControllerContext = controllerContext
                };

                // GetRequiredString throws when the route lacks the value. The catch below turns
                // that into a failed result.
                var controllerName = pluginRequestContext.RouteData.GetRequiredString("controller");
                string actionName = pluginRequestContext.RouteData.GetRequiredString("action");

                // The cast throws if the factory returns an IController that is not a Controller.
                // That exception is also caught below.
                var pluginController = (Controller)ControllerBuilder.Current.GetControllerFactory().CreateController(pluginRequestContext, controllerName);

                if (pluginController == null)
                {
                    throw new JalnorelException(string.Format("{0} IController dan türememiş.", pluginName));
                }

                InitializeController(pluginController, pluginRequestContext);

                var invoker = new PluginControllerActionInvoker();

                // Only the action runs here. Its result is executed later by ExecuteActionResult,
                // so that an exclusive result can take over the whole response first.
                result = invoker.InvokeActionWithoutExecuteResult(pagePlugin, pluginController.ControllerContext, actionName);

                // A failure recorded by the invoker is rethrown, so it reaches the same catch as
                // every other failure.
                if (!result.IsSuccessful())
                {
                    throw new JalnorelException(result.ExceptionContext.Exception.FullExceptionMessage());
                }
                else
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The page's controller context is used because the plugin's context may not exist
                // when the failure happens.
                var exceptionContext = new ExceptionContext(controllerContext, ex);
                result = new PluginActionInvokedContext(pagePlugin, controllerContext, exceptionContext);
            }
            return result;
        }

        private static void InitializeController(Controller pluginController, PluginRequestContext pluginRequestContext)
        {
            // The controller context must be set first, because the value providers and the
            // UrlHelper below read the plugin request from it.
            pluginController.ControllerContext = new ControllerContext(pluginRequestContext, pluginController);
            var pageControllerContext = pluginRequestContext.PageControllerContext;
            // Piggyback on the parent page's ValueProvider. This is so that we can get access to the
            // posted form values.
            // Providers for Route and QueryString are included as well.
            ValueProviderCollection valueProvider = new ValueProviderCollection();
            // ValueProviderCollection returns the first provider that has a key. On a duplicate
            // key, the plugin's form wins over its query string, which wins over route data, which
            // wins over the page's provider.
            valueProvider.Add(new PluginFormValueProvider(pluginController.ControllerContext));
            valueProvider.Add(new PluginQueryStringValueProvider(pluginController.ControllerContext));
            valueProvider.Add(new RouteDataValueProvider(pluginController.ControllerContext));
            if (pageControllerContext.Controller.ValueProvider != null)
            {
                valueProvider.Add(pageControllerContext.Controller.ValueProvider);
            }
            pluginController.ValueProvider = valueProvider;
            // The URL helper uses the plugin request context, so generated URLs resolve against
            // the plugin's routes.
            pluginController.Url = new UrlHelper(pluginController.ControllerContext.RequestContext);
        }

        public static PluginResultExecutedContext ExecuteActionResult(PluginActionInvokedContext actionInvokedContext)
        {
            try
            {
                var invoker = new PluginControllerActionInvoker();

                if (actionInvokedContext.IsSuccessful())
                {
                    // Current is set so that code run while executing the result sees this
                    // plugin's context.
                    PluginContext.Current = actionInvokedContext.ControllerContext.GetPluginContext();

                    return invoker.ExecuteActionResult(actionInvokedContext);
                }
                else
                {
                    // A failed invocation whose result is an EmptyResult is still executed rather
                    // than rethrown.
                    if (actionInvokedContext.ActionResult is EmptyResult)
                    {
                        return invoker.ExecuteActionResult(actionInvokedContext);
                    }

                    // The catch below makes its HTML, with SkipError and the plugin's ErrorHtml.
                    throw actionInvokedContext.ExceptionContext.Exception;
                }
            }
            catch (Exception ex)
            {
                string resultHtml = ex.FullExceptionMessage();

                // SkipError blanks the error text. A non-null ErrorHtml on the current plugin
                // context overrides both the error text and the blank.
                if (actionInvokedContext.PagePlugin.SkipError)
                {
                    resultHtml = string.Empty;
                }

                // This method does not set Current on the failure path, so here it holds whatever
                // context was assigned before the call.
                if (PluginContext.Current != null && PluginContext.Current.ErrorHtml.IsNotNull())
                {
                    resultHtml = PluginContext.Current.ErrorHtml;
                }

                return new PluginResultExecutedContext(actionInvokedContext.ControllerContext, actionInvokedContext.ActionResult, false, ex, resultHtml);
            }
        }

        public static bool ExecutePluginControllerAction()
        {
            // Plugins run in ascending Order, so an earlier plugin can end the page with an
            // exclusive result before later ones run.
            var pagePlugins = Page_Context.Current.PagePlugin.OrderBy(it => it.Order);

            var pluginsInvokedContext = new Dictionary<int, PluginActionInvokedContext>();

            foreach (var pagePlugin in pagePlugins)
            {
                var invokedResult = InvokeAction(Page_Context.Current.ControllerContext, pagePlugin);

                // An exclusive result is executed immediately. Returning false tells the caller to
                // stop: later plugins are not invoked and PluginResults is not assigned.
                if (invokedResult.IsSuccessful() && PluginActionResultExecutor.IsExclusiveResult(invokedResult.ActionResult))
                {
                    PluginActionResultExecutor.ExecuteExclusiveResult(invokedResult.ControllerContext, invokedResult.ActionResult);

                    return false;
                }

                // Plugin Ids must be unique, because Add throws on a duplicate key and this line
                // is outside any try.
                pluginsInvokedContext.Add(pagePlugin.Id, invokedResult);
            }

            Page_Context.Current.PluginResults = pluginsInvokedContext;

            // True means every plugin was invoked and the page can go on to render their results.
            return true;
        }
    }
}
