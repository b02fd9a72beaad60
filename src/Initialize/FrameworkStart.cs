using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using Jalnorel.UI.Framework.View;
using Jalnorel.UI.Framework.Web.Mvc.Routing;

[assembly: PreApplicationStartMethod(typeof(Jalnorel.UI.Framework.Initialize.FrameworkStart), "PreStart")]

namespace Jalnorel.UI.Framework.Initialize
{
    /// <summary>
    /// Starts the framework. PreStart runs before the application starts, the only time plugin
    /// assemblies and modules may be added; the host calls Start from Application_Start.
    /// </summary>
    public static class FrameworkStart
    {
        public static void PreStart()
        {
            PluginsInitialize.InitializePlugins();
            ResponseModuleInitialize.Start();
        }

        public static void Start()
        {
            ZDependencyInitialize.Initialize();
            SettingItialize.Initialize();
            AuthorizationAttributeCheckRoleInitialize.Initialize();
            AdministrationMenuInitialization.Initialize();
            ApplicationInitialization.Execute();

            PageRegistration.RegisterAllPages();
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new CustomRazorViewEngine());
            GlobalConfiguration.Configuration.EnsureInitialized();
        }
    }
}
