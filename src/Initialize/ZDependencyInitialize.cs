/*
 * Builds the Autofac container and installs it as the MVC dependency resolver. RegisterServices
 * adds per-request wrappers for the current request, response, server utility and session, then
 * every controller in the loaded assemblies, then fixed singletons and repositories. Last, it adds
 * whatever each IDependencyRegistrar implementation found by reflection registers. The container
 * is built only after all of this, so Initialize must run once the assemblies holding controllers
 * and registrars are loaded.
 */
using Autofac;
using Autofac.Integration.Mvc;
using JALNOREL.Common.Runtime;
using JALNOREL.Common.Runtime.Dependency;
using Microsoft.Web.Infrastructure.DynamicModuleHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using Jalnorel.UI.Framework.Common.Runtime;
using Jalnorel.UI.Framework.Repository;
using Jalnorel.UI.Framework.Services;
using Page_Context = Jalnorel.UI.Framework.Page_Context;

namespace Jalnorel.UI.Framework.Initialize
{
    public class ZDependencyInitialize 
    {
        public static void Initialize()
        {
            var builder = new ContainerBuilder();
          

            var container = RegisterServices(builder);
            // From here on, MVC resolves controllers and their constructor dependencies from this
            // container.
            DependencyResolver.SetResolver(new AutofacDependencyResolver(container));

        }

        private static IContainer RegisterServices(ContainerBuilder builder)
        {
            // Each of these four resolves HttpContextBase, which AutofacWebTypesModule below
            // supplies. Each is scoped per request, so one instance is shared within a single
            // request.
            builder.Register(c => c.Resolve<HttpContextBase>().Request).As<HttpRequestBase>().InstancePerRequest();
            builder.Register(c => c.Resolve<HttpContextBase>().Response).As<HttpResponseBase>().InstancePerRequest();
            builder.Register(c => c.Resolve<HttpContextBase>().Server).As<HttpServerUtilityBase>().InstancePerRequest();
            builder.Register(c => c.Resolve<HttpContextBase>().Session).As<HttpSessionStateBase>().InstancePerRequest();
            builder.RegisterModule(new AutofacWebTypesModule());
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            builder.RegisterControllers(assemblies); 
            
            builder.RegisterType<AppDomainTypeFinder>().As<ITypeFinder>().SingleInstance();
            builder.RegisterType<BaseDir>().As<IBaseDir>().SingleInstance();
            builder.RegisterType<UserRepository>().As<IUserRepository>().InstancePerDependency();
            builder.RegisterType<RoleRepository>().As<IRoleRepository>().InstancePerDependency();
           

            builder.RegisterType<Page_Context>().As<Page_Context>().InstancePerRequest();
            IEnumerable<Type[]> typesOfAssemblies = from assembly in AppDomain.CurrentDomain.GetAssemblies()
                                                    select assembly.GetTypes();
            foreach (Type[] assemblyTypes in typesOfAssemblies)
            {
                foreach (Type type in assemblyTypes)
                {
                    if (typeof(IDependencyRegistrar).IsAssignableFrom(type)
                     && type.IsClass
                     && type.IsAbstract == false)
                    {
                        // Each registrar needs a public parameterless constructor, or
                        // Activator.CreateInstance throws and container building stops. Registrars
                        // run after the fixed registrations above, and Autofac lets the last
                        // registration for a service win by default, so a registrar can replace
                        // them.
                        IDependencyRegistrar dependency = Activator.CreateInstance(type) as IDependencyRegistrar;
                        if (dependency != null)
                        {
                            dependency.Register(builder);
                        }
                    }
                }
            }

            return builder.Build();
        }

      
    }
}
