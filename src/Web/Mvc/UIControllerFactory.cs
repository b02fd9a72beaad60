using System;
using System.Linq;
using System.Web.Mvc;

using Autofac;

using System.Web;
using System.Collections.Generic;
using System.Web.Routing;

namespace Jalnorel.UI.Framework.Web.Mvc
{
    public class UIControllerFactory : DefaultControllerFactory
    {
        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {

            // A null type goes to the base class, which answers with a 404 HttpException.
            if (controllerType == null)
                return base.GetControllerInstance(requestContext, controllerType);

            // Null when the resolver has no instance or it is not a Controller.
            var controllerType1 = DependencyResolver.Current.GetService(controllerType) as Controller;
            return controllerType1;
        }

        protected override Type GetControllerType(RequestContext requestContext, string controllerName)
        {
            Type ct = default(Type);

            object namespaces = null;
            if ((requestContext != null) &&
                     requestContext.RouteData.DataTokens.TryGetValue("Namespaces", out namespaces))
            {
                // Keeps MVC from searching outside the route's namespaces.
                requestContext.RouteData.DataTokens["UseNamespaceFallback"] = false;
                var namespaces2 = namespaces as IEnumerable<string>;
                if (namespaces2 != null && namespaces2.Any())
                {
                    var obj = ControllerTypeCache.GetControllerType(controllerName, namespaces2);

                    if (obj != null)
                    {
                        ct = (Type)obj;
                    }
                }
            }

            if (ct != default(Type))  // cache hit
            {
                return ct;
            }
            if (ControllerBuilder.Current.DefaultNamespaces != null && (ControllerBuilder.Current.DefaultNamespaces.Count > 0))
            {
                var t = new List<string>(ControllerBuilder.Current.DefaultNamespaces);


                // Counts down from the original length, so appended entries are not visited.
                // Defaults ["A"] with "Home" become ["A", "A.Home"].
                for (int i = t.Count - 1; i >= 0; i--)
                {
                    var ns2 = t.ElementAt(i);
                    var v2 = ns2 + "." + controllerName;
                    if (!t.Contains(v2))
                    {
                        t.Add(v2);
                    }

                }

                if (requestContext != null)
                {
                    // Replaces the route's Namespaces token with the defaults and their
                    // sub-namespaces for this lookup; the route's own are put back for the next.
                    requestContext.RouteData.DataTokens["Namespaces"] = t;
                    var t2 = base.GetControllerType(requestContext, controllerName);
                    requestContext.RouteData.DataTokens["Namespaces"] = namespaces;

                    if (t2 != default(Type))
                    {
                        return t2;
                    }
                }
            }
            // Ambiguous or failed lookups in the base class are treated as not found.
            try
            {
                ct = base.GetControllerType(requestContext, controllerName);
            }
            catch (Exception)
            {
                ct = null;
            }

            // Only a type found on this last path is cached, under its full name.
            if (ct != default(Type))
                ControllerTypeCache.RegisterController(ct.FullName, ct);

            return ct;
        }
        /// <summary>
        /// Disposes the controller itself instead of using the base release.
        /// </summary>
        public override void ReleaseController(IController controller)
        {
            var disposable = controller as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }
}
