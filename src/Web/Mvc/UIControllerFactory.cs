/*
 * Resolves MVC controllers by trying several sources in turn. First comes ControllerTypeCache,
 * keyed by the route's namespaces. Next come the global default namespaces together with one
 * sub-namespace per controller name. Last comes the framework's own lookup, and only a type found
 * by that step is added to the cache. Instances come from the dependency resolver, and
 * ReleaseController disposes them directly.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using System.Web;
using System.Collections.Generic;
using System.Web.Routing;

namespace Jalnorel.UI.Framework.Web.Mvc
{
    public class UIControllerFactory : DefaultControllerFactory
    {
        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {

            // Passing a null type to the base class raises MVC's standard not-found error.
            if (controllerType == null)
                return base.GetControllerInstance(requestContext, controllerType);

            // A service that implements IController without deriving from Controller comes back as
            // null here.
            return DependencyResolver.Current.GetService(controllerType) as Controller;
        }

        protected override Type GetControllerType(RequestContext requestContext, string controllerName)
        {
            Type controllerType = null;

            object namespaces = null;
            if ((requestContext != null) &&
                     requestContext.RouteData.DataTokens.TryGetValue("Namespaces", out namespaces))
            {
                // Stops MVC from searching other namespaces when the route's own namespaces find
                // no match. The flag stays on the route data for the later lookups.
                requestContext.RouteData.DataTokens["UseNamespaceFallback"] = false;
                var routeNamespaces = namespaces as IEnumerable<string>;
                if (routeNamespaces != null && routeNamespaces.Any())
                {
                    // The cached Type is returned as object, hence the cast below.
                    var cachedType = ControllerTypeCache.GetControllerType(controllerName, routeNamespaces);

                    if (cachedType != null)
                    {
                        controllerType = (Type)cachedType;
                    }
                }
            }

            if (controllerType != null)  // cache hit
            {
                return controllerType;
            }
            if (ControllerBuilder.Current.DefaultNamespaces != null && (ControllerBuilder.Current.DefaultNamespaces.Count > 0))
            {
                var defaultNamespaces = new List<string>(ControllerBuilder.Current.DefaultNamespaces);


                // Walks only the original entries, from the last one down: "App.Controllers" with
                // "Home" appends "App.Controllers.Home". Appended entries sit past index i, so the
                // loop never extends them.
                for (int i = defaultNamespaces.Count - 1; i >= 0; i--)
                {
                    var subNamespace = defaultNamespaces[i] + "." + controllerName;
                    if (!defaultNamespaces.Contains(subNamespace))
                    {
                        defaultNamespaces.Add(subNamespace);
                    }

                }

                if (requestContext != null)
                {
                    // Replaces the route's Namespaces token with the defaults and their
                    // sub-namespaces for this lookup; the route's own are put back for the next.
                    requestContext.RouteData.DataTokens["Namespaces"] = defaultNamespaces;
                    // Searches only the defaults and their sub-namespaces.
                    var defaultNamespaceType = base.GetControllerType(requestContext, controllerName);
                    // Restores the token read earlier, which is null if the route had none.
                    requestContext.RouteData.DataTokens["Namespaces"] = namespaces;

                    if (defaultNamespaceType != null)
                    {
                        // A type found in the default namespaces is returned without being cached.
                        return defaultNamespaceType;
                    }
                }
            }
            try
            {
                // Uses the route's own Namespaces token. Ambiguous matches and other errors from
                // the base lookup are swallowed, and null is returned.
                controllerType = base.GetControllerType(requestContext, controllerName);
            }
            catch (Exception)
            {
                controllerType = null;
            }

            if (controllerType != null)
                ControllerTypeCache.RegisterController(controllerType.FullName, controllerType);

            return controllerType;
        }
        public override void ReleaseController(IController controller)
        {
            // Disposes the controller directly rather than calling the base release. Controllers
            // that don't implement IDisposable are left as they are.
            var disposable = controller as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }
}
