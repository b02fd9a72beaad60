/*
 * Registers a startup step, with priority value 3, that builds the administration menu. For each
 * plugin it checks whether any controller in the plugin's namespace carries
 * AdminControllerAttribute, and if one does and the plugin defines a menu, it adds that menu under
 * the plugin's name.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using JALNOREL.Common.Extension;
using JALNOREL.Common.Models.ViewModels;
using JALNOREL.Common.Runtime;
using Jalnorel.UI.Framework.PluginAttribute;
using Jalnorel.UI.Framework.Services;

namespace Jalnorel.UI.Framework.Initialize
{
	public class AdministrationMenuInitialization
	{
		public static void Initialize()
		{
			ApplicationInitialization.RegisterInitializerMethod(LoadAdminMenu, 3);
		}

		public static void LoadAdminMenu()
		{
			// Any exception ends the whole loop silently, so plugins after a failing one get no
			// menu entry.
			try
			{
				var plugins = PluginService.Instance.GetAll();
				var typeFinder = DependencyResolver.Current.GetService<ITypeFinder>();
				// Controller types are listed once and reused for every plugin.
				var classes = typeFinder.FindClassesOfType<IController>(true).ToList();
				foreach (var pluginInfo in plugins)
				{
					var pluginLocal = pluginInfo;
					// The namespace must match exactly, so controllers in sub-namespaces are not
					// counted.
					var pluginClasses = classes.Where(i => i.Namespace == pluginLocal.Namespace).ToList();
					var exist = pluginClasses.Any(i => i.GetCustomAttributes(typeof(AdminControllerAttribute), false).Length > 0);
					if (exist && pluginInfo.Menu != null)
					{
						AdministrationMenuService.Add(pluginInfo.PluginName, pluginInfo.Menu);
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
