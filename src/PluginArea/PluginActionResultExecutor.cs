/*
 * Turns a plugin action's result into an HTML string to embed in a page, or writes it straight to
 * the response when the result type must own the whole response. ExecuteResultWithCachable is the
 * entry point. Exclusive results are executed and the response is ended. Plugins with Id 0 render
 * straight to a string. Anonymous requests with a positive cache duration go through the output
 * cache keyed by OutputCacheKey, and all other requests render with the editor toolbox views
 * around the output for signed-in users. ExecuteResult does the rendering into the writer that has
 * been set as the response output, and supplies error markup when the action or the render failed.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;
using System.Web.UI;
using JALNOREL.Common.Extension;

using Jalnorel.UI.Framework.Controllers;
using Jalnorel.UI.Framework.Extension;
using Jalnorel.UI.Framework.Web.Mvc.Routing;
using Page_Context = Jalnorel.UI.Framework.Page_Context;
using JALNOREL.Common.Models.ViewModels;
using JALNOREL.Common.Cache;
using JALNOREL.Common;

using System.Web.Configuration;
using System.Net.Http;
using System.IO.Compression;


namespace Jalnorel.UI.Framework.PluginArea
{
    public  static class PluginActionResultExecutor
    {
        #region PluginResultExecuted
        /// <summary>
        /// Builds the output cache key from the plugin Id plus either the request path, when both
        /// page and plugin are parametrized, or the site language Id. Plugin 42 on a
        /// non-parametrized page in language 3 gives "PagePluginOutputCache_42_3". On a
        /// parametrized page with a parametrized plugin at /news/5 it gives
        /// "PagePluginOutputCache_42_/news/5". Without a current page context it returns an empty
        /// string.
        /// </summary>
        public static string OutputCacheKey(PagePluginViewModel pagePlugin)
        {
            var pageContext=Page_Context.Current;
            if (pageContext.IsNotNull())
            {
                var model = pageContext.Page.PageModel;
                string key = "PagePluginOutputCache_" + pagePlugin.Id;
                if (model.IsParametrized && pagePlugin.IsOutputCacheParametrized)
                {
                    key += "_" + HttpContext.Current.Request.Path;
                }
                else
                {
                    key += "_" + model.SiteLanguageId;
                }
                return key;
            }
            return string.Empty;
        }

        /// <summary>
        /// Result types listed here replace the whole response instead of being embedded in the
        /// page. A type deriving from one of them also matches, because "is" tests the runtime
        /// type.
        /// </summary>
        public static bool IsExclusiveResult(ActionResult actionResult)
        {
            return actionResult is FileResult
                                                || actionResult is PartialViewResult
                                                || actionResult is JsonResult
                                                || actionResult is ContentResult
                                                || actionResult is JavaScriptResult
                                                || actionResult is RedirectToRouteResult;
        }

        public static void ExecuteExclusiveResult(ControllerContext controllerContext, ActionResult actionResult)
        {
            if (IsExclusiveResult(actionResult))
            {
                if (actionResult is RedirectToRouteResult)
                {
                    var redirectTo = (RedirectToRouteResult)actionResult;
                    // The redirect is rebuilt from its route name and route values only, so the
                    // executed result carries just those two settings of the original.
                    actionResult = new RedirectToRouteResult(redirectTo.RouteName, redirectTo.RouteValues);
                }

                // Anything already buffered for the page is discarded, so the result is the only
                // body sent.
                controllerContext.HttpContext.Response.Clear();
                controllerContext.HttpContext.Response.ClearContent();
                actionResult.ExecuteResult(controllerContext);
                // Response.End stops the request by raising a ThreadAbortException, so nothing
                // after this call runs. InvokeActionResultFilter in PluginControllerActionInvoker
                // deals with that exception.
                controllerContext.HttpContext.Response.End();
            }
        }


        public static string ExecuteResultWithCachable(PluginActionInvokedContext actionInvokedContext)
        {
            // One toolbox controller is kept per call context and reused. It is created and
            // registered on first use and supplies the ControllerContext used to render the pen
            // span view.
            var controller = CallContext.Current.GetObject<ManagementToolBoxController>();
            if (controller == null)
            {
                controller = ControllerUtility.CreateController<ManagementToolBoxController>(null);
                CallContext.Current.RegisterObject<ManagementToolBoxController>(controller);
            }

            var actionResult = actionInvokedContext.ActionResult;
            var controllerContext = actionInvokedContext.ControllerContext;
            var pagePlugin = actionInvokedContext.PagePlugin;
          
            // Start time for the RenderingDuration reported to signed-in users.
            var startTicks = DateTime.Now.Ticks;

            string resultString;

            if (IsExclusiveResult(actionResult))
            {
                 ExecuteExclusiveResult(controllerContext, actionResult);
                 // Nothing is returned to embed because the response has already been written and
                 // ended.
                 return string.Empty;
            }

            // A plugin with Id 0 skips caching and the toolbox. Its result is rendered into a
            // fresh writer set as the response output, and that text is returned.
            if (pagePlugin.Id==0)
            {

            
                using (var textWriter = new StringWriter())
                {
                    controllerContext.HttpContext.Response.Output = textWriter;
                    actionResult.ExecuteResult(controllerContext);
                    resultString = textWriter.ToString();
                }
                return resultString;
            }
            

            var pageContext = Page_Context.Current;
            // Zero when the site language has output caching switched off, which sends every
            // request to the non-caching branch below.
            var outputCacheDuration = pageContext.Page.PageModel.SiteLanguage.IsOutputCacheActive ? pagePlugin.OutputCacheDuration : 0;


            PagePluginCache output = null;
            // The cached copy is looked up only when the HttpContext user is not authenticated.
            // For other users output stays null here.
            if (!HttpContext.Current.User.Identity.IsAuthenticated)
            {
                output = CacheManager.GetInstance().Get<PagePluginCache>(OutputCacheKey(pagePlugin));
            }
            // Only anonymous requests with a positive duration reach this branch. On a miss the
            // plugin renders and a clean render is stored. On a hit the stored HTML is written
            // unchanged.
            if ((!pageContext.IsAuthenticated) && outputCacheDuration > 0)
            {
                using (var textWriter = new StringWriter())
                {
                    controllerContext.HttpContext.Response.Output = textWriter;
                    if (output == null)
                    {
                        // ExecuteResult writes into textWriter, which is now the response output.
                        // After a successful render it returns what the writer holds.
                        var inRenderOutput = ExecuteResult(textWriter, actionInvokedContext);
                        output = new PagePluginCache
                        {
                            ExpireTime =
                                DateTime.Now.AddSeconds(outputCacheDuration),
                            IsBeingPrepared = false,
                            LastUpdateDate = DateTime.Now,
                            PageId = pageContext.Page.PageModel.Id,
                            Path = HttpContext.Current.Request.Path
                        };
                        // A clean render's stored copy and the HTML returned for it carry this
                        // trailing comment with the key and render time.
                        output.OutputHtml = inRenderOutput + "<!--From Cache :" + OutputCacheKey(pagePlugin) + " LastUpdateDate :" + output.LastUpdateDate.ToString("dd.MM.yyyy HH:mm:ss") + " -->";
                        // Only a clean render is stored. A failed action, or a render that threw and
                        // left its error markup in the writer, is shown uncached.
                        if (actionInvokedContext.IsSuccessful() && inRenderOutput == textWriter.ToString())
                        {
                            CacheManager.GetInstance().SetPersistent(OutputCacheKey(pagePlugin), output);
                        }
                        else
                        {
                            output.OutputHtml = textWriter.ToString() + inRenderOutput;
                        }
                    }
                    else
                    {
                        // On a cache hit the stored HTML, trailing comment included, is written
                        // and returned without executing the result.
                        textWriter.Write(output.OutputHtml);
                    }
                    controllerContext.HttpContext = null;
                    resultString = output.OutputHtml;
                }
            }
            else
            {
                // Model for the toolbox views shown to signed-in users. When no PluginContext is
                // current, the name and path fields get a fixed placeholder string.
                var pen = new ProcessForPenViewModel
                {
                    PagePluginId = pagePlugin.Id,
                    PluginName = PluginContext.Current==null?"Plugin Bulunamadı": PluginContext.Current.PluginInfo.PluginName,
                    PluginVirtualPath = PluginContext.Current == null ? "Plugin Bulunamadı" : PluginContext.Current.PluginPath.VirtualPath,
                    OutputDuration = outputCacheDuration,
                    Controller = pagePlugin.Controller,
                    Action = pagePlugin.Action,
                    IsSuccessful = actionInvokedContext.IsSuccessful()
                };
                using (var textWriter = new StringWriter())
                {
                    var htmlTextWriter = new HtmlTextWriter(textWriter);
                    // Wrapping in HtmlTextWriter still sends every write to textWriter. Toolbox
                    // markup and plugin output therefore end up in one string in write order:
                    // toolbox span, then plugin output or error, then script.
                    controllerContext.HttpContext.Response.Output = htmlTextWriter;

                    if (Page_Context.Current.IsAuthenticated)
                    {
                        if (outputCacheDuration!=0)
                        {
                            output =
                           CacheManager.GetInstance().GetWithoutSesionControl<PagePluginCache>(
                               OutputCacheKey(pagePlugin));
                            // For a signed-in user, an unexpired cached copy is attached to the
                            // pen model. It is then stored back with ExpireTime set one second in
                            // the past.
                            if (output != null && output.ExpireTime > DateTime.Now)
                            {
                                pen.PagePluginCache = output;
                                output.ExpireTime = DateTime.Now.AddSeconds(-1);
                                CacheManager.GetInstance().SetPersistent(OutputCacheKey(pagePlugin), output);
                            }
                        }
                        var htmlForPlugin = RazorExtension.RenderViewToString(controller.ControllerContext, ManagementToolBoxController.ViewPath + "SpanForPen.cshtml",
                            pen, false);
                        textWriter.Write(htmlForPlugin);
                    }
                    if (actionInvokedContext.IsSuccessful())
                    {
                        // The returned text is not needed here because the render has already gone
                        // into textWriter.
                        ExecuteResult(textWriter, actionInvokedContext);
                       
                    }
                    else
                    {
                        // A failed action shows its full exception message in place of its output.
                        var err = actionInvokedContext.ExceptionContext.Exception.FullExceptionMessage();
                        textWriter.Write(err);
                    }

                    // Elapsed time since startTicks in milliseconds, formatted with no decimals
                    // and the current culture's group separator. For example, 1234.6 becomes
                    // "1,235" under an English culture.
                    pen.RenderingDuration = new TimeSpan(DateTime.Now.Ticks - startTicks).TotalMilliseconds.ToString("N0");

                    if (pageContext.IsAuthenticated)
                    {
                        controller = ControllerUtility.CreateController<ManagementToolBoxController>(null);
                        // The script view is rendered with the context of a newly created toolbox
                        // controller and is written after the plugin output.
                        var htmlForJs = RazorExtension.RenderViewToString(controller.ControllerContext, ManagementToolBoxController.ViewPath + "JavaScriptForPen.cshtml",
                            pen, false);
                        textWriter.Write(htmlForJs);
                    }
                    resultString = textWriter.ToString();
                }
            }
            return resultString;
        }

        /// <summary>
        /// Executes the action result into textWriter, which must already be the response output,
        /// and returns the text to show. On success that is the writer's full contents after
        /// execution. If execution throws, the plugin's ErrorHtml and possibly the exception
        /// message go into the writer while the returned text stays empty, which lets the caller
        /// tell a clean render from a failed one. For a failed action it writes nothing and returns
        /// ErrorHtml or the exception message, or an empty string when the plugin has SkipError
        /// set.
        /// </summary>
        private static string ExecuteResult(StringWriter textWriter, PluginActionInvokedContext actionInvokedContext)
        {
            var actionResult = actionInvokedContext.ActionResult;
            var controllerContext = actionInvokedContext.ControllerContext;
            var innerResult = string.Empty;
            if (actionInvokedContext.IsSuccessful())
            {
                try
                {
                    actionResult.ExecuteResult(controllerContext);
                    // The writer's whole contents are returned, including anything written to it
                    // before this call.
                    innerResult = textWriter.ToString();
                }
                catch (Exception executeResultException)
                {
                    if (PluginContext.Current != null && PluginContext.Current.ErrorHtml.IsNotNull())
                    {
                        textWriter.Write(PluginContext.Current.ErrorHtml);
                    }
                    if (innerResult.IsNull())
                    {
                        textWriter.Write(executeResultException.FullExceptionMessage());
                    }
                }
            }
            else if (!actionInvokedContext.PagePlugin.SkipError)
            {
          
                try
                {
                    // The plugin context is rebuilt from the controller context to reach its
                    // ErrorHtml. Any exception here is ignored, and the current context is then
                    // left as it was.
                    PluginContext.Current = actionInvokedContext.ControllerContext.GetPluginContext();
                }
                catch (Exception)
                {
                }
                if (PluginContext.Current != null && PluginContext.Current.ErrorHtml.IsNotNull())
                {
                    innerResult = PluginContext.Current.ErrorHtml;
                }
                if (innerResult.IsNull())
                {
                    innerResult = actionInvokedContext.ExceptionContext.Exception.FullExceptionMessage();
                }
            }
            return innerResult;
        }

        #endregion


    }
}
