using System.Web.Mvc;

namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    /// <summary>
    /// Handler of the parametrized page routes; like the page routes of TalnovioRoute, their
    /// controller is created through UIControllerFactory.
    /// </summary>
    public class ParametricPageRouteHandler : MvcRouteHandler
    {
        public ParametricPageRouteHandler() : base(new UIControllerFactory())
        {
        }
    }
}
