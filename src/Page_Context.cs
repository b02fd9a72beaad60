using JALNOREL.Common.Exceptions;
using JALNOREL.Common.Runtime.Dependency;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Models.Pages;
using Jalnorel.UI.Framework.PluginArea;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Jalnorel.UI.Framework
{
    /// <summary>
    /// One instance exists per web request, registered in the dependency container. Current
    /// resolves that instance through the MVC dependency resolver.
    /// </summary>
    [Dependency(typeof(Page_Context), ComponentLifeStyle.PerWebRequest)]
    public class Page_Context
    {
        /// <summary>
        /// Gets the current.
        /// </summary>
        /// <value>The current.</value>
        public static Page_Context Current
        {
            get { return DependencyResolver.Current.GetService<Page_Context>(); }
        }

        /// <summary>
        /// Determines whether this instance is authenticated.
        /// </summary>
        /// <returns></returns>
        public bool IsAuthenticated
        {
            // Reads HttpContext.Current, so it only works on a thread that carries the request.
            get { return HttpContext.Current.User.Identity.IsAuthenticated; }
        }

        /// <summary>
        /// Gets or sets the page entity.
        /// </summary>
        /// <value>The page entity.</value>
        public Page Page { get; set; }

        private UrlHelper _url;
        public UrlHelper Url
        {
            // Created once from the ControllerContext set in InitContext. Reading it before
            // InitContext has run fails, because ControllerContext is still null then.
            get { return _url ?? (_url = new UrlHelper(this.ControllerContext.RequestContext)); }
        }

        /// <summary>
        /// Gets the controller context.
        /// </summary>
        /// <value>The controller context.</value>
        public ControllerContext ControllerContext { get; private set; }

        /// <summary>
        /// kendo Scripts
        /// </summary>
        public List<string> Scripts { get; set; }
        /// <summary>
        /// kendo Styles
        /// </summary>
        public List<string> Styles { get; set; }

        public bool Initialized { get; private set; }



        /// <summary>
        /// Must run before the context is used. It starts Styles and Scripts as empty lists and
        /// sets Initialized, which ChechContext tests.
        /// </summary>
        public void InitContext(Page page, List<PagePluginViewModel> pagePlugin,
                                ControllerContext controllerContext)
        {
            Styles = new List<string>();
            Scripts = new List<string>();
            ControllerContext = controllerContext;

            Page = page;
            PagePlugin = pagePlugin;
            Initialized = true;
        }

        /// <summary>
        /// Throws a JalnorelException when InitContext has not yet run in this request.
        /// </summary>
        public void ChechContext()
        {
            if (!Initialized)
            {
                throw new JalnorelException("PageContext hazır değil");
            }
        }

        /// <summary>
        /// Gets or sets the plugin actions.
        /// </summary>
        /// <value>The plugin actions.</value>
        public IDictionary<int, PluginActionInvokedContext> PluginResults { get; set; }

        /// <summary>
        /// Gets or sets the page plugin.
        /// </summary>
        /// <value>The page plugin.</value>
        public List<PagePluginViewModel> PagePlugin { get; set; }
    }
}
