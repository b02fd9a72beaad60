/*
 * Runs a plugin's controller action and its result in two separate steps so the result can be
 * turned into a string for embedding in a page. InvokeActionWithoutExecuteResult finds the action,
 * runs it with its action filters or reuses a cached action context, and returns a
 * PluginActionInvokedContext. ExecuteActionResult then wraps
 * PluginActionResultExecutor.ExecuteResultWithCachable in the action's result filters. The
 * standard MVC entry points InvokeAction, InvokeActionResult and InvokeActionResultWithFilters
 * throw NotSupportedException, so callers must use these two methods, in that order. Action
 * contexts are cached under CacheKey, whose suffix follows the same rule as OutputCacheKey.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using JALNOREL.Common.Models.ViewModels;

using JALNOREL.Common.Cache;
using JALNOREL.Common.Extension;

namespace Jalnorel.UI.Framework.PluginArea
{
    public class PluginControllerActionInvoker : ControllerActionInvoker
    {

        ~PluginControllerActionInvoker()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Uses the same rule as OutputCacheKey with a different prefix, so plugin 42 in language 3
        /// gives "PagePluginCache_42_3". Returns an empty string when there is no page context.
        /// </summary>
        public string CacheKey(PagePluginViewModel pagePlugin)
        {
            var pageContext = Page_Context.Current;
            if (pageContext.IsNotNull())
            {
                var model = pageContext.Page.PageModel;
                string key = "PagePluginCache_" + pagePlugin.Id;
                if (model.IsParametrized&&pagePlugin.IsOutputCacheParametrized)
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

        private static void ValidateRequest(HttpRequestBase request)
        {
            // ValidateInput turns on request validation, so later reads of form, query string or
            // cookie values throw on input that looks like markup.
            request.ValidateInput();
        }

        /// <summary>
        /// Looks the action up by name and returns its filters, or null when no action of that name
        /// is found.
        /// </summary>
        protected FilterInfo GetFilters(ControllerContext controllerContext, string actionName)
        {
            var descriptor = GetControllerDescriptor(controllerContext);
            var actionDescriptor = FindAction(controllerContext, descriptor, actionName);
            if (actionDescriptor == null)
                return null;
            return GetFilters(controllerContext, actionDescriptor);
        }
        /// <summary>
        /// Collects attributes of type T from the controller class and from the action method,
        /// inherited ones included, ordered by Order. OrderBy is stable, so at equal Order the
        /// class attributes come before the method ones.
        /// </summary>
        private IEnumerable<T> GetFilter<T>(ReflectedActionDescriptor actionDescriptor) where T : FilterAttribute
        {
            T[] classAttributes = (T[])actionDescriptor.MethodInfo.ReflectedType.GetCustomAttributes(typeof(T), true);
            T[] methodAttributes = (T[])actionDescriptor.MethodInfo.GetCustomAttributes(typeof(T), true);

            return classAttributes.Concat(methodAttributes).OrderBy(attr => attr.Order).ToList();
        }

        public override bool InvokeAction(ControllerContext controllerContext, string actionName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns null when the action is not found. An exception thrown while running the action
        /// goes through the exception filters and comes back as a context carrying the exception
        /// context and the filters' result, not as a throw.
        /// </summary>
        public virtual PluginActionInvokedContext InvokeActionWithoutExecuteResult(PagePluginViewModel pagePlugin, ControllerContext controllerContext, string actionName)
        {
            if (controllerContext == null)
            {
                throw new ArgumentNullException("controllerContext");
            }
            if (String.IsNullOrEmpty(actionName))
            {
                throw new ArgumentNullException("actionName");
            }

            var controllerDescriptor = GetControllerDescriptor(controllerContext);
            var actionDescriptor = FindAction(controllerContext, controllerDescriptor, actionName);
            if (actionDescriptor == null)
            {
                return null;
            }
            var filters = GetFilters(controllerContext, actionDescriptor);
            ActionExecutedContext postActionContext = null;
            try
            {
                // The cache is read only when the plugin has a positive duration, and only while
                // its rendered output is cached, so the action runs again once that has expired.
                if (pagePlugin.OutputCacheDuration>0 && CacheManager.GetInstance().Get<PagePluginCache>(PluginActionResultExecutor.OutputCacheKey(pagePlugin)) != null)
                {
                    postActionContext = CacheManager.GetInstance().Get<ActionExecutedContext>(CacheKey(pagePlugin));
                }
                // Signed-in editors always run the action. Anonymous requests reuse a cached
                // action context when one is read. A freshly run context is stored whatever the
                // duration.
                if (Page_Context.Current.IsAuthenticated||(postActionContext == null))
                {
                    if (controllerContext.Controller.ValidateRequest)
                    {
                        ValidateRequest(controllerContext.HttpContext.Request);
                    }
                    var parameters = GetParameterValues(controllerContext, actionDescriptor);
                    // Parameter binding, the action filters and the action method run here.
                    // ValidateRequest comes first, so binding reads input with validation on.
                    postActionContext = InvokeActionMethodWithFilters(controllerContext, filters.ActionFilters,
                        actionDescriptor, parameters);
                    CacheManager.GetInstance().SetPersistent(CacheKey(pagePlugin), postActionContext);
                }
                // The action context's Result is passed on without being executed.
                return new PluginActionInvokedContext(pagePlugin, controllerContext, postActionContext.Result, null);
            }
            catch (Exception ex)
            {
                // something blew up, so execute the exception filters
                ExceptionContext exceptionContext = InvokeExceptionFilters(controllerContext, filters.ExceptionFilters, ex);
                return new PluginActionInvokedContext(pagePlugin, controllerContext, exceptionContext.Result, exceptionContext);
            }
        }

        public PluginResultExecutedContext ExecuteActionResult(PluginActionInvokedContext actionInvokedContext)
        {
            // The action name is read from route data again. GetRequiredString throws if the route
            // has no action value.
            string actionName = actionInvokedContext.ControllerContext.RouteData.GetRequiredString("action");
            FilterInfo filters = GetFilters(actionInvokedContext.ControllerContext, actionName);
            return CustomInvokeActionResultWithFilters(actionInvokedContext, filters.ResultFilters);
        }

        /// <summary>
        /// Runs one result filter around the rest of the chain: OnResultExecuting, then the
        /// continuation, then OnResultExecuted. A filter that sets Cancel stops the chain, and its
        /// OnResultExecuted is then not called.
        /// </summary>
        internal static PluginResultExecutedContext InvokeActionResultFilter(IResultFilter filter, ResultExecutingContext preContext, Func<PluginResultExecutedContext> continuation)
        {
            filter.OnResultExecuting(preContext);
            if (preContext.Cancel)
            {
                return new PluginResultExecutedContext(preContext, preContext.Result, true, null,"");
            }
            bool wasError = false;
            PluginResultExecutedContext postContext = null;
            try
            {
                postContext = continuation();
            }
            catch (ThreadAbortException ex)
            {
                // A ThreadAbortException, such as the one raised by Response.End after an
                // exclusive result, still reaches OnResultExecuted and is always rethrown.
                postContext = new PluginResultExecutedContext(preContext, preContext.Result, false, ex, ex.FullExceptionMessage());
                filter.OnResultExecuted(postContext);
                throw;
            }
            catch (Exception ex)
            {
                wasError = true;
                postContext = new PluginResultExecutedContext(preContext, preContext.Result, true, ex,ex.FullExceptionMessage());
                filter.OnResultExecuted(postContext);
                // Other exceptions are swallowed only when the filter marks them handled in
                // OnResultExecuted. In that case the context holding the exception is returned.
                if (!postContext.ExceptionHandled)
                    throw;
            }
            if (!wasError)
            {
                filter.OnResultExecuted(postContext);
            }
            return postContext;
        }

    

        protected virtual PluginResultExecutedContext CustomInvokeActionResultWithFilters(PluginActionInvokedContext actionInvokedContext, IList<IResultFilter> filters)
        {
            // One pre-context is shared by all filters. The innermost step renders
            // actionInvokedContext's own result.
            var preContext = new ResultExecutingContext(actionInvokedContext.ControllerContext, actionInvokedContext.ActionResult);
            var baseResultExecutedContext = new Func<PluginResultExecutedContext>(() =>
            {
                string executedResult;
                // When the action failed, the exception message replaces the output, or nothing
                // does for a plugin marked SkipError, and the result is never executed.
                if (actionInvokedContext.ExceptionContext == null)
                {
                    executedResult = PluginActionResultExecutor.ExecuteResultWithCachable(actionInvokedContext);
                }
                else
                {
                    executedResult = actionInvokedContext.PagePlugin.SkipError ? string.Empty : actionInvokedContext.ExceptionContext.Exception.FullExceptionMessage();
                }
                return new PluginResultExecutedContext(actionInvokedContext.ControllerContext, actionInvokedContext.ActionResult, false, null, executedResult);
            });
           
            // Builds the chain from the inside out. For filters [A, B], the reversed fold wraps
            // the base in B and then wraps that in A, so A runs first and outermost, matching list
            // order. With no filters, func is the base itself.
            Func<PluginResultExecutedContext> func = filters.Reverse().Aggregate(baseResultExecutedContext, (next, filter) => (() => InvokeActionResultFilter(filter, preContext, next)));
            return func();
        }

        protected override void InvokeActionResult(ControllerContext controllerContext, ActionResult actionResult)
        {
            throw new NotSupportedException();
        }

        protected override ResultExecutedContext InvokeActionResultWithFilters(ControllerContext controllerContext, IList<IResultFilter> filters, ActionResult actionResult)
        {
            throw new NotSupportedException();
        }

        protected override AuthorizationContext InvokeAuthorizationFilters(ControllerContext controllerContext, IList<IAuthorizationFilter> filters, ActionDescriptor actionDescriptor)
        {
            // Passes straight through to the MVC implementation.
            return base.InvokeAuthorizationFilters(controllerContext, filters, actionDescriptor);
        }
    }
}
