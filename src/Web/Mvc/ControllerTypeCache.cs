/*
 * Static, process-wide map from full controller type name to Type, with keys compared ignoring
 * case. UIControllerFactory fills it after resolving a controller and reads it before resolving
 * one.
 */
using System;
using System.Collections.Generic;

namespace Jalnorel.UI.Framework.Web.Mvc
{
    public sealed class ControllerTypeCache
    {
        private static readonly Dictionary<string, Type> _cache =
            new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterController(string controllerTypeName, Type type)
        {
            // Uses the indexer, so registering the same name again overwrites the entry instead of
            // throwing.
            _cache[controllerTypeName] = type;
        }

        public static object GetControllerType(string controllerName, IEnumerable<string> namespaces)
        {

            foreach (var n in namespaces)
            {
                // For example, namespace "App.Controllers" and name "Home" give
                // "App.Controllers.HomeController". The first namespace in the order given that
                // matches wins.
                var typeName = n + "." + controllerName + "Controller";
                if (_cache.ContainsKey(typeName))
                    return _cache[typeName];
            }

            return null;
        }
    }
}
