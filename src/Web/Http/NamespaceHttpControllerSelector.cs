/*
 * Chooses a Web API controller by combining a namespace from the route's "Namespaces" data token
 * with the "controller" route value. The first SelectController or GetControllerMapping call
 * builds a case-insensitive map from "Namespace.Name" to descriptor, and the map is then reused.
 * Names that occur in more than one assembly type are left out of the map. They are recorded in
 * _duplicates so that a request for one gets a 500 instead of a 404. Every other failure raises a
 * 404.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using System.Web.Http.Routing;

namespace Jalnorel.UI.Framework.Web.Http
{
    public class NamespaceHttpControllerSelector : IHttpControllerSelector
    {
        /// <summary>
        /// Read from the route's DataTokens, not from its route values.
        /// </summary>
        private const string NamespaceKey = "Namespaces";
        private const string ControllerKey = "controller";
        private readonly HttpConfiguration _configuration;
        /// <summary>
        /// Filled by InitializeControllerDictionary on first access, after which it stays fixed for
        /// the lifetime of the selector.
        /// </summary>
        private readonly Lazy<Dictionary<string, HttpControllerDescriptor>> _controllers;
        /// <summary>
        /// Holds full names claimed by more than one controller type.
        /// InitializeControllerDictionary fills it, so it stays empty until _controllers.Value is
        /// first read.
        /// </summary>
        private readonly HashSet<string> _duplicates;

        public NamespaceHttpControllerSelector(HttpConfiguration config)
        {
            _configuration = config;
            _duplicates = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            _controllers = new Lazy<Dictionary<string, HttpControllerDescriptor>>(InitializeControllerDictionary);
        }


        public HttpControllerDescriptor SelectController(HttpRequestMessage request)
        {
            var routeData = request.GetRouteData();
            if (routeData == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            // GetNamespace returns an empty string when the token is missing. In that case the key
            // becomes ".Products" and the lookup ends in a 404; null appears only when the token
            // is present with a null value.
            var namespaceName = GetNamespace(routeData, NamespaceKey);
            if (namespaceName == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            // The cast to string throws if the "controller" route value is of a different type.
            var controllerName = GetRouteVariable<string>(routeData, ControllerKey);
            if (controllerName == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            // For example, namespace "Shop.Api" and controller "products" give
            // "Shop.Api.products", which matches the "Shop.Api.Products" key because the map
            // ignores case.
            var controllerFullName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", namespaceName, controllerName);
            HttpControllerDescriptor controllerDescriptor;
            if (_controllers.Value.TryGetValue(controllerFullName, out controllerDescriptor))
            {
                return controllerDescriptor;
            }
            else if (_duplicates.Contains(controllerFullName))
            {
                // The name was removed from the map because of duplicates, so the request is
                // ambiguous rather than unknown.
                throw new HttpResponseException(request.CreateErrorResponse(HttpStatusCode.InternalServerError, "Multiple controllers were found that match this request."));
            }
            else
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }
        }

        public IDictionary<string, HttpControllerDescriptor> GetControllerMapping()
        {
            return _controllers.Value;
        }

        private Dictionary<string, HttpControllerDescriptor> InitializeControllerDictionary()
        {
            // Keys ignore case, so two controllers whose names differ only in case count as
            // duplicates.
            var dictionary = new Dictionary<string, HttpControllerDescriptor>(StringComparer.OrdinalIgnoreCase);
            var assembliesResolver = _configuration.Services.GetAssembliesResolver();
            var controllersResolver = _configuration.Services.GetHttpControllerTypeResolver();
            var controllerTypes = controllersResolver.GetControllerTypes(assembliesResolver);
            foreach (var t in controllerTypes)
            {
                // Controller types in the global namespace are skipped, so no route can reach
                // them.
                if (t.Namespace != null)
                {
                    // Drops the last ten characters, the length of "Controller":
                    // "ProductsController" becomes "Products". A type name shorter than that would
                    // make Remove throw.
                    var controllerName = t.Name.Remove(t.Name.Length - DefaultHttpControllerSelector.ControllerSuffix.Length);
                    var fullname = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", t.Namespace, controllerName);
                    // The first type with this name is kept for now, and later ones only mark the
                    // name as a duplicate.
                    if (dictionary.Keys.Contains(fullname))
                    {
                        _duplicates.Add(fullname);
                    }
                    else
                    {
                        dictionary[fullname] = new HttpControllerDescriptor(_configuration, t.Name, t);
                    }
                }
            }

            // Also removes the first type that was kept, so none of the clashing controllers can
            // be selected.
            foreach (string s in _duplicates)
            {
                dictionary.Remove(s);
            }

            return dictionary;
        }

        private static T GetRouteVariable<T>(IHttpRouteData routeData, string name)
        {
            object result;
            if (routeData.Values.TryGetValue(name, out result))
            {
                // Throws InvalidCastException when the stored value is not a T.
                return (T)result;
            }
            return default(T);
        }

        private static string GetNamespace(IHttpRouteData routeData, string name)
        {
            object result;
            if (routeData.Route.DataTokens.TryGetValue(name, out result))
            {
                // A non-string token value makes this cast throw.
                return (string)result;
            }
            return string.Empty;
        }
    }
}
