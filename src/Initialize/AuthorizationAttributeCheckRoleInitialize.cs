/*
 * Registers a startup step, with priority value 2, that makes sure the roles named on plugin
 * controllers exist. Controller types are found once, narrowed for each plugin by exact namespace
 * and by an AuthorizationAttribute declared directly on the class. Each attribute's role name is
 * then looked up in the role repository and inserted if absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using JALNOREL.Common;
using JALNOREL.Common.Extension;
using JALNOREL.Common.Models.DbModels;
using JALNOREL.Common.Runtime;
using Jalnorel.UI.Framework.Authorization;
using Jalnorel.UI.Framework.Repository;
using Jalnorel.UI.Framework.Services;

namespace Jalnorel.UI.Framework.Initialize
{
	public class AuthorizationAttributeCheckRoleInitialize
	{
		public static void Initialize()
		{
			ApplicationInitialization.RegisterInitializerMethod(CheckInsertAuthorizationRole, 2);
		}

		public static void CheckInsertAuthorizationRole()
		{
			try
			{
				var plugins = PluginService.Instance.SelectAll();
				var typeFinder = DependencyResolver.Current.GetService<ITypeFinder>();
				var classes = typeFinder.FindClassesOfType<IController>(true);
				foreach (var pluginInfo in plugins)
				{
					var pluginLocal = pluginInfo;
					// If the finder's result is not already a list, it is copied again for each
					// plugin before the filters below narrow it.
					IList<Type> types = classes as IList<Type> ?? classes.ToList();
					types = types.Where(i => i.Namespace == pluginLocal.Namespace).ToList();
					types = types.Where(i => i.GetCustomAttributes(typeof(AuthorizationAttribute), false).Length > 0).ToList();

					foreach (var type in types)
					{
						// The attribute's role name is used as both Title and Slug of any new
						// role.
						var role = type.GetAttributeValue((AuthorizationAttribute attribute) => attribute.Role);

						var roleRepository = DependencyResolver.Current.GetService<IRoleRepository>();
						var roleObj = roleRepository.SelectRole(role);

						// A role missing, or found with an empty Id, is inserted once as active, in the
						// default site language that the settings step set;
						// existing roles stay unchanged.
						if (roleObj == null || roleObj.Id == Guid.Empty)
						{
							roleObj = new Role { Title = role };
							roleObj.IsActive = true;
							roleObj.Slug = role;
							roleObj.SiteLanguageId = SettingContext.Current.DefaultSiteLanguageId;

							roleRepository.Insert(roleObj);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
