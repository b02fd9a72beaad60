// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JALNOREL.Common.Runtime
{
    /// <summary>
    /// Looks through every assembly loaded in the current AppDomain.
    /// </summary>
    public class AppDomainTypeFinder : ITypeFinder
    {
        public IEnumerable<Type> FindClassesOfType<T>(bool onlyConcreteClasses = true)
        {
            var baseType = typeof(T);
            var result = new List<Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var type in GetLoadableTypes(assembly))
                {
                    if (!type.IsClass || !baseType.IsAssignableFrom(type))
                    {
                        continue;
                    }
                    if (onlyConcreteClasses && (type.IsAbstract || type.IsGenericTypeDefinition))
                    {
                        continue;
                    }
                    result.Add(type);
                }
            }
            return result;
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
            catch (Exception)
            {
                return Enumerable.Empty<Type>();
            }
        }
    }
}
