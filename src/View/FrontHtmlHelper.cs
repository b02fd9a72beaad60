/*
 * Renders a page's plugins into named layout positions. Plugins are read from and added to
 * PageContext.PagePlugin. Position selects the plugins assigned to a position and renders them in
 * Order, falling back to default content when none match. Each plugin is rendered by RenderPlugin,
 * which reuses a result already stored in PageContext.PluginResults or invokes the plugin action
 * through PluginExecutor. PluginContext.Current is saved and restored around each plugin, and
 * cleared before the management toolbox actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using Jalnorel.UI.Framework.Helper;
using Jalnorel.UI.Framework.PluginArea;
using JALNOREL.Common.Models.ViewModels;

namespace Jalnorel.UI.Framework.View
{
    /// <summary>
    /// Created per view call through HtmlExtensions.FrontHtml; Dispose only suppresses
    /// finalization, so a using block releases nothing.
    /// </summary>
    public class FrontHtmlHelper : IDisposable
    {
        public FrontHtmlHelper(Page_Context context, HtmlHelper html)
        {
            PageContext = context;
            Html = html;
        }

        public Page_Context PageContext { get; private set; }
        public HtmlHelper Html { get; private set; }

        /// <summary>
        /// True when no plugin in the page context is assigned to positionId.
        /// </summary>
        public virtual bool IsEmptyPosition(string positionId)
        {
            return GetContentsForPosition(positionId).Length == 0;
        }

        /// <summary>
        /// Matches plugins by exact LayoutPositionName; because null names are dropped first, a
        /// null positionId matches nothing.
        /// </summary>
        private PagePluginViewModel[] GetContentsForPosition(string positionId)
        {
            return PageContext.PagePlugin.Where(i => (i.LayoutPositionName != null)).Where(i => (i.LayoutPositionName == positionId)).ToArray();
        }

        /// <summary>
        /// Creates the plugin list if it is null, then adds the plugin only when no existing entry
        /// has the same UniqId, so duplicates are ignored.
        /// </summary>
        private void AddPagePlugin(PagePluginViewModel pagePluginViewModel)
        {
            PageContext.PagePlugin = PageContext.PagePlugin ?? new List<PagePluginViewModel>();
            if (PageContext.PagePlugin.All(i => i.UniqId != pagePluginViewModel.UniqId))
            {
                PageContext.PagePlugin.Add(pagePluginViewModel);
            }
        }

        
        public virtual IHtmlString Position(string positionId)
        {
            return Position(positionId, "");
        }

        /// <summary>
        /// The string is wrapped in HtmlString, so default content is written unencoded.
        /// </summary>
        public virtual IHtmlString Position(string positionId, string defaultContent)
        {
            return Position(positionId, () => defaultContent);
        }

        public virtual IHtmlString Position(string positionId, Func<string> defaultContentFunc)
        {
            PagePluginViewModel[] contentsForDisplay = GetContentsForPosition(positionId);
            if (contentsForDisplay.Length == 0)
            {
                // A null factory is treated as empty default content.
                defaultContentFunc = defaultContentFunc ?? (() => "");
                return new HtmlString(defaultContentFunc());
            }
            // ToArray forces the lazy rendering sequence so every plugin runs here, in Order.
            IHtmlString[] content = RenderPositionContents(contentsForDisplay).ToArray();
            return new AggregateHtmlString(content);
        }

        /// <summary>
        /// {0} appears in both the opening and closing markers and {1} is the content placed
        /// between them.
        /// </summary>
        public static string GeneratedByHtmlBlockComment = "\r\n<!--Html block:{0}-->\r\n{1}\r\n<!--Html block:/{0}-->";
        /// <summary>
        /// Lazy: a plugin is rendered only when the sequence is enumerated, sorted ascending by
        /// Order.
        /// </summary>
        protected virtual IEnumerable<IHtmlString> RenderPositionContents(IEnumerable<PagePluginViewModel> positions)
        {
            foreach (var pagePlugin in positions.OrderBy(it => it.Order))
            {
                yield return RenderPlugin(pagePlugin);
            }
        }

        /// <summary>
        /// Returns the action result already computed for this plugin Id, or null so the caller
        /// invokes the action itself.
        /// </summary>
        protected virtual PluginActionInvokedContext GetPluginActionResult(int pagePluginId)
        {
            IDictionary<int, PluginActionInvokedContext> results = PageContext.PluginResults;
            if (results.ContainsKey(pagePluginId))
            {
                return results[pagePluginId];
            }
            return null;
        }


        #region RenderPlugin Methods

        public virtual IHtmlString RenderPlugin(string pluginName, string pluginController, string pluginAction)
        {
            return RenderPlugin(pluginName, pluginController, pluginAction, null);
        }

        /// <summary>
        /// Builds an ad hoc plugin entry whose UniqId joins the action name with the current plugin
        /// count, e.g. action "List" with 3 registered plugins gives "List_3".
        /// </summary>
        public virtual IHtmlString RenderPlugin(string pluginName, string pluginController, string pluginAction, object routeValues)
        {
            PagePluginViewModel pagePluginViewModel = new PagePluginViewModel
            {
                PluginName = pluginName,
                Controller = pluginController,
                Action = pluginAction,
                RouteValue = routeValues,
                UniqId = pluginAction + "_" + PageContext.PagePlugin.Count
            };
            return RenderPlugin(pagePluginViewModel);
        }

        public virtual IHtmlString RenderPlugin(PagePluginViewModel pagePluginViewModel)
        {
            // Registers the plugin so it appears in PageContext.PagePlugin; an entry with the same
            // UniqId is not added twice.
            if (PageContext.PagePlugin.All(i => i.UniqId != pagePluginViewModel.UniqId))
            {
                AddPagePlugin(pagePluginViewModel);
            }
            // Saved so that whatever the plugin execution leaves in PluginContext.Current does not
            // carry over to later rendering.
            var previousPluginContext = PluginContext.Current;
            PluginActionInvokedContext pluginResult = GetPluginActionResult(pagePluginViewModel.Id);
            PluginResultExecutedContext resultExecutedContext;
            // A stored result skips invoking the action again and only executes its result.
            if (pluginResult != null)
            {
                resultExecutedContext = PluginExecutor.ExecuteActionResult(pluginResult);
            }
            else
            {
                var invokedContext = PluginExecutor.InvokeAction(PageContext.ControllerContext, pagePluginViewModel);
                resultExecutedContext = PluginExecutor.ExecuteActionResult(invokedContext);
            }
            PluginContext.Current = previousPluginContext;
            return new HtmlString(resultExecutedContext.ResultHtml);
        }

        #endregion

        /// <summary>
        /// Clears the plugin context so the toolbox child action does not run as part of a plugin.
        /// </summary>
        public IHtmlString RenderManagementMenu()
        {
            PluginContext.Current = null;
            return Html.Action("Index", "ManagementToolBox", new {skinName = "talnovio"});
        }

        public IHtmlString RenderManagementHeader()
        {
            PluginContext.Current = null;
            return Html.Action("Header", "ManagementToolBox", new { skinName = "talnovio" });
        }

        #region IDisposable Members

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
