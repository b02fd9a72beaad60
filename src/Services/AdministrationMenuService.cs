using JALNOREL.Common.Extension;
using JALNOREL.Common.Helper;
using Jalnorel.UI.Framework.Repository;
using JALNOREL.Common.Models.DbModels;
using JALNOREL.Common.Models.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.Services
{
    /// <summary>
    /// A process-wide registry of plugin menus, keyed by plugin name without regard to case.
    /// </summary>
    public static class AdministrationMenuService
    {
        private static readonly IDictionary<string, Menu> Menus = new Dictionary<string, Menu>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Add Plugin Menu
        /// </summary>
        /// <param name="pluginName">Plugin Name</param>
        /// <param name="menu">Menu</param>
        public static void Add(string pluginName, Menu menu)
        {
            // Items get their area values before Menus.Add runs. A duplicate plugin name still
            // throws, but only after the items have been changed.
            menu.Items = RevisedMenuForArea(menu.Items, pluginName);
            Menus.Add(pluginName, menu);
        }

        /// <summary>
        /// Makes sure the dictionary has the plugin name or path
        /// </summary>
        /// <param name="pluginName"></param>
        /// <returns></returns>
        public static bool ContainsPluginMenu(string pluginName)
        {
            return Menus.ContainsKey(pluginName);
        }

        /// <summary>
        /// Get some plugin Administration Menu
        /// </summary>
        /// <param name="pluginName">Plugin Name</param>
        /// <returns></returns>
        public static Menu Get(string pluginName)
        {
            if (ContainsPluginMenu(pluginName))
                return Menus[pluginName];
            return null;
        }

        /// <summary>
        /// Needs a signed-in session account; without one, account.User throws. Each Menu wrapper
        /// and its Items are new.
        /// </summary>
        public static IDictionary<string, Menu> GetAuthenticatedMenu()
        {
            var roleRepository = DependencyResolver.Current.GetService<IRoleRepository>();
            var account = (AccountViewModel)HttpContext.Current.Session["Account"];
            var roles = roleRepository.SelectRoleByUser(account.User.Id);

            var menus = new Dictionary<string, Menu>();
            foreach (var item in Menus)
            {
                // Visibility is judged on copies, so the registered items stay as plugin.json gave them.
                var menu = RevisedMenuForVisibility(item.Value.Items, roles);
                menus.Add(item.Key, new Menu { Title = item.Value.Title, Items = menu, Icon = item.Value.Icon });
            }

            return menus;
        }

        private static List<Item> RevisedMenuForVisibility(List<Item> items, List<Role> roles)
        {
            return items.Select(item => new Item
            {
                Title = item.Title,
                Icon = item.Icon,
                Controller = item.Controller,
                Action = item.Action,
                Role = item.Role,
                RouteValues = item.RouteValues,
                // An item hidden in plugin.json stays hidden. With no role the item stays visible;
                // otherwise one of the user's role slugs must equal it, ignoring case.
                Visible = item.Visible && (item.Role.IsNull() || roles.Any(i => string.Equals(i.Slug, item.Role, System.StringComparison.OrdinalIgnoreCase))),
                Items = item.Items == null ? null : RevisedMenuForVisibility(item.Items, roles)
            }).ToList();
        }

        private static List<Item> RevisedMenuForArea(List<Item> items, string area)
        {
            foreach (var item in items)
            {
                // Every item, nested ones too, gets area = plugin name, so its link routes into
                // the plugin area.
                item.RouteValues.Add(new RouteValue { Key = "area", Value = area });

                if (item.Items != null)
                    RevisedMenuForArea(item.Items, area);
            }
            return items;
        }

        /// <summary>
        /// It's Current Menu?
        /// </summary>
        /// <param name="pluginName"></param>
        /// <param name="item"></param>
        /// <param name="controllerContext"></param>
        /// <returns></returns>
        public static bool IsCurrent(string pluginName, Item item, ControllerContext controllerContext)
        {
            // Outside any area, nothing is current. A missing controller or action route value
            // throws on ToString.
            var currentArea = AreaHelpers.GetAreaName(controllerContext.RouteData);
            if (currentArea.IsNull())
                return false;
            var currentController = controllerContext.RouteData.Values["controller"].ToString();
            var currentAction = controllerContext.RouteData.Values["action"].ToString();

            if (string.Equals(pluginName, currentArea, System.StringComparison.OrdinalIgnoreCase)
                    && string.Equals(currentController, item.Controller, System.StringComparison.OrdinalIgnoreCase)
                    && string.Equals(currentAction, item.Action, System.StringComparison.OrdinalIgnoreCase))
            {
                // A matched item with visible children is not marked current itself; with none
                // visible it is.
                if (item.Items != null)
                    return !item.Items.Any(i => i.Visible);

                return true;
            }
            return false;
        }
    }
}
