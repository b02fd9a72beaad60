// Stand-in for JALNORELServiceLibrary, the clients of the CMS back-end services: picks the service and runs the call (the services answer from the Jalnorel.Sdk store).
using System;
using System.Collections.Generic;

namespace JALNORELServiceLibrary
{
    /// <summary>
    /// ServiceHelper&lt;ISiteManagerService&gt;.Use(s => s.GetActivePages()): a client of the
    /// service is made for the call.
    /// </summary>
    public static class ServiceHelper<TService> where TService : class
    {
        private static readonly Dictionary<Type, Func<object>> Services = new Dictionary<Type, Func<object>>
        {
            { typeof(ISiteManagerService), () => new SiteManagerService() },
            { typeof(IRoleManagerService), () => new RoleManagerService() },
            { typeof(IUserManagerService), () => new UserManagerService() },
            { typeof(IPageManagerService), () => new PageManagerService() }
        };

        public static TResult Use<TResult>(Func<TService, TResult> func)
        {
            Func<object> create;
            if (!Services.TryGetValue(typeof(TService), out create))
            {
                throw new NotSupportedException("No service implements " + typeof(TService).FullName + ".");
            }
            return func((TService)create());
        }
    }
}
