// Stand-in for Autofac.Mvc5 (namespace Autofac.Integration.Mvc), which is not served here: a dependency resolver with a lifetime scope per request, controller registration and the web types module.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using Autofac;
using Autofac.Builder;
using Autofac.Core.Lifetime;
using Autofac.Features.Scanning;
using Microsoft.Web.Infrastructure.DynamicModuleHelper;

[assembly: PreApplicationStartMethod(typeof(Autofac.Integration.Mvc.PreApplicationStartCode), "Start")]

namespace Autofac.Integration.Mvc
{
    /// <summary>
    /// MVC's dependency resolver over an Autofac container. During a request, services come from a
    /// lifetime scope tagged as the request scope (so InstancePerRequest works), kept in
    /// HttpContext.Items and disposed when the request ends. Without a request they come from the
    /// container itself.
    /// </summary>
    public class AutofacDependencyResolver : IDependencyResolver
    {
        private static readonly string RequestScopeKey = typeof(AutofacDependencyResolver).FullName + ".RequestLifetimeScope";
        private readonly ILifetimeScope _container;

        public AutofacDependencyResolver(ILifetimeScope container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            _container = container;
        }

        /// <summary>
        /// The scope of the current request, begun on first use; the container when there is no
        /// request.
        /// </summary>
        public ILifetimeScope RequestLifetimeScope
        {
            get
            {
                var httpContext = HttpContext.Current;
                if (httpContext == null)
                {
                    return _container;
                }
                var scope = httpContext.Items[RequestScopeKey] as ILifetimeScope;
                if (scope == null)
                {
                    scope = _container.BeginLifetimeScope(MatchingScopeLifetimeTags.RequestLifetimeScopeTag);
                    httpContext.Items[RequestScopeKey] = scope;
                }
                return scope;
            }
        }

        /// <summary>
        /// Null when the type is not registered.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return RequestLifetimeScope.ResolveOptional(serviceType);
        }

        /// <summary>
        /// Every registration of the type; empty when there is none.
        /// </summary>
        public IEnumerable<object> GetServices(Type serviceType)
        {
            var enumerableType = typeof(IEnumerable<>).MakeGenericType(serviceType);
            var instances = (System.Collections.IEnumerable)RequestLifetimeScope.Resolve(enumerableType);
            return instances.Cast<object>().ToList();
        }

        /// <summary>
        /// Disposes the request scope kept in the given request, if one was begun.
        /// </summary>
        internal static void DisposeRequestScope(HttpContext httpContext)
        {
            if (httpContext == null)
            {
                return;
            }
            var scope = httpContext.Items[RequestScopeKey] as ILifetimeScope;
            if (scope != null)
            {
                httpContext.Items.Remove(RequestScopeKey);
                scope.Dispose();
            }
        }
    }

    /// <summary>
    /// Disposes the request lifetime scope at the end of each request.
    /// </summary>
    public class RequestLifetimeHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            context.EndRequest += OnEndRequest;
        }

        public void Dispose()
        {
        }

        private static void OnEndRequest(object sender, EventArgs e)
        {
            var application = sender as HttpApplication;
            if (application != null)
            {
                AutofacDependencyResolver.DisposeRequestScope(application.Context);
            }
        }
    }

    public static class PreApplicationStartCode
    {
        public static void Start()
        {
            DynamicModuleUtility.RegisterModule(typeof(RequestLifetimeHttpModule));
        }
    }

    public static class RegistrationExtensions
    {
        /// <summary>
        /// Registers every concrete IController whose name ends in "Controller" from the
        /// assemblies, one instance per dependency. Types that cannot be loaded are skipped.
        /// </summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle> RegisterControllers(
            this ContainerBuilder builder, params Assembly[] controllerAssemblies)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }
            var controllerTypes = (controllerAssemblies ?? new Assembly[0])
                .SelectMany(GetLoadableTypes)
                .Where(t => t.Name.EndsWith("Controller", StringComparison.Ordinal)
                            && t.IsClass
                            && !t.IsAbstract
                            && !t.IsGenericTypeDefinition
                            && typeof(IController).IsAssignableFrom(t))
                .Distinct()
                .ToArray();
            return builder.RegisterTypes(controllerTypes).InstancePerDependency();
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

    /// <summary>
    /// Registers HttpContextBase as the current request's HttpContext, one per request.
    /// </summary>
    public class AutofacWebTypesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => new HttpContextWrapper(HttpContext.Current))
                .As<HttpContextBase>()
                .InstancePerRequest();
        }
    }
}
