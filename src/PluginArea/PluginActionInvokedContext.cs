using Jalnorel.UI.Framework.PluginAttribute;
using JALNOREL.Common.Models.ViewModels;
using System.Web.Mvc;
using System.Collections.Concurrent;

namespace Jalnorel.UI.Framework.PluginArea
{
    /// <summary>
    /// Eklentinin çalışmasını sağlayan Context modelidir.
    /// </summary>
    public class PluginActionInvokedContext
    {
        /// <summary>
        /// PluginActionInvokedContext sınıfı için yapıcı metodtur
        /// </summary>
        /// <param name="pagePlugin">The page plugin.</param>
        /// <param name="controllerContext">The controller context.</param>
        /// <param name="actionResult">The action result.</param>
        /// <param name="exceptionContext">The exception context.</param>
        public PluginActionInvokedContext(PagePluginViewModel pagePlugin,
                                           ControllerContext controllerContext,
                                           ActionResult actionResult,
                                           ExceptionContext exceptionContext = null)
        {
            // Used when a plugin action produced a result. exceptionContext is optional and stays
            // null when it is left out.
            ControllerContext = controllerContext;
            PagePlugin = pagePlugin;
            ActionResult = actionResult;
            ExceptionContext = exceptionContext;
        }

        /// <summary>
        /// PluginActionInvokedContext sınıfı için yapıcı metodtur
        /// </summary>
        /// <param name="pagePlugin">The page plugin.</param>
        /// <param name="controllerContext">The controller context.</param>
        /// <param name="exceptionContext">The exception context.</param>
        public PluginActionInvokedContext(PagePluginViewModel pagePlugin,
                                            ControllerContext controllerContext,
                                            ExceptionContext exceptionContext)
        {
            // ActionResult is an EmptyResult rather than null, so code that renders it writes
            // nothing instead of failing. A call with null as the third argument binds to this
            // overload, because it needs no default parameter.
            PagePlugin = pagePlugin;
            ExceptionContext = exceptionContext;
            ControllerContext = controllerContext;
            ActionResult = new EmptyResult();
        }

        /// <summary>
        /// Gets the controller context.
        /// </summary>
        /// <value>The controller context.</value>
        public virtual ControllerContext ControllerContext { get; private set; }

        /// <summary>
        /// Sayfadaki eklenti modeli
        /// </summary>
        /// <value>The page plugin.</value>
        public PagePluginViewModel PagePlugin { get; private set; }

        /// <summary>
        /// Çalışan action Contex değişkenidir
        /// </summary>
        /// <value>The action result.</value>
        public virtual ActionResult ActionResult { get; private set; }

        /// <summary>
        /// Sistemin gerçekleştirdiği exceptionordur
        /// </summary>
        /// <value>The exception context.</value>
        public virtual ExceptionContext ExceptionContext { get; private set; }
    }
}
