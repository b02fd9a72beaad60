// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Collections.Generic;
using System.Web;

namespace JALNOREL.Common
{
    /// <summary>
    /// Objects kept per type for the current request: in HttpContext.Items when there is a
    /// request, otherwise per thread.
    /// </summary>
    public class CallContext
    {
        private static readonly CallContext Instance = new CallContext();

        [ThreadStatic]
        private static Dictionary<Type, object> _threadObjects;

        private CallContext()
        {
        }

        public static CallContext Current
        {
            get { return Instance; }
        }

        public void RegisterObject<T>(T obj)
        {
            var httpContext = HttpContext.Current;
            if (httpContext != null)
            {
                httpContext.Items[Key(typeof(T))] = obj;
            }
            else
            {
                ThreadObjects[typeof(T)] = obj;
            }
        }

        /// <summary>
        /// Default of T (null for classes) when nothing was registered for T.
        /// </summary>
        public T GetObject<T>()
        {
            object value;
            var httpContext = HttpContext.Current;
            if (httpContext != null)
            {
                value = httpContext.Items[Key(typeof(T))];
            }
            else if (!ThreadObjects.TryGetValue(typeof(T), out value))
            {
                value = null;
            }
            return value is T ? (T)value : default(T);
        }

        private static Dictionary<Type, object> ThreadObjects
        {
            get
            {
                if (_threadObjects == null)
                {
                    _threadObjects = new Dictionary<Type, object>();
                }
                return _threadObjects;
            }
        }

        private static string Key(Type type)
        {
            return "__JALNOREL.CallContext:" + type.AssemblyQualifiedName;
        }
    }
}
