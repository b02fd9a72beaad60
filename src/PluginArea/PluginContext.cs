/*
 * Holds the plugin being rendered in the current request: its page placement, its plugin
 * description, its route table, its folder and its properties. The current instance lives in
 * HttpContext.Items, so it lasts for one request. Create builds an instance, checks that the
 * plugin folder exists and makes it current. Setting Current also copies the plugin name into the
 * call context's LocalizationModel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Routing;
using JALNOREL.Common;
using JALNOREL.Common.Globalization;
using JALNOREL.Common.Models.ViewModels;
using JALNOREL.Common.Plugins;
using JALNOREL.Common.Extension;
using Jalnorel.UI.Framework.Web.Mvc.Routing;


namespace Jalnorel.UI.Framework.PluginArea
{
    public class PluginContext
    {
        /// <summary>
        /// First segment of every plugin route URL.
        /// </summary>
        public static string PluginBaseUrl = "plugins";

        public PluginContext(PagePluginViewModel pagePluginViewModel, PluginViewModel pluginModel)
        {
            PluginInfo = pluginModel;
            PagePlugin = pagePluginViewModel;
           
        }

        /// <summary>
        /// Both accessors need a live HttpContext and throw ApplicationException without one. The
        /// getter returns null when nothing has been set in this request.
        /// </summary>
        public static PluginContext Current
        {
            get
            {
                if (HttpContext.Current == null) throw new ApplicationException("HttpContext oluşturulmadan plugin çalışamaz");
                return (PluginContext)HttpContext.Current.Items["___PluginContext"];
            }
            set
            {
                if (HttpContext.Current == null) throw new ApplicationException("HttpContext oluşturulmadan plugin çalışamaz");
                HttpContext.Current.Items["___PluginContext"] = value;

                // Keeps the localization model's plugin name in step with the current plugin.
                // Assigning null clears the name.
                var localizationModel = CallContext.Current.GetObject<LocalizationModel>();
                localizationModel.PluginName = value != null ? value.PagePlugin.PluginName : null;

                CallContext.Current.RegisterObject<LocalizationModel>(localizationModel);

            }
        }

        /// <summary>
        /// Properties come from the plugin description, not from the page placement.
        /// </summary>
        public List<PagePluginPropertyViewModel> PluginProperty { get { return PluginInfo.PluginProperty; } }
        public PagePluginViewModel PagePlugin { get; private set; }
        public PluginViewModel PluginInfo { get; private set; }
        public string ErrorHtml { get; set; }

        public RouteCollection RouteTable
        {
            get
            {
                // Built anew on every read. A plugin with controller News and action List gets
                // "plugins/{controller}/{action}" defaulting to "plugins/News/List". Its area is the
                // plugin name, so its views are found under ~/Modules/Plugins/<PluginName>.
                var routingElement = new RoutingElement
                {
                    Url = PluginBaseUrl + "/{controller}/{action}",
                    DefaultRouteValue = new RouteValueDictionary { { "controller", PagePlugin.Controller }, { "action", PagePlugin.Action } },
                    RouteName = PluginInfo.PluginName,
                    AreaName = PluginInfo.PluginName,
                    Namespace = PluginInfo.Namespace
                };
                return RouteRegister.CreateRouteCollection(routingElement);
            }
        }

        public PluginPath PluginPath
        {
            // A new PluginPath for the plugin name is built on each read.
            get { return new PluginPath(PluginInfo.PluginName); }
        }

        public static PluginContext Create(PagePluginViewModel pagePluginViewModel, PluginViewModel pluginInfo)
        {
            var pluginContext = new PluginContext(pagePluginViewModel, pluginInfo);
            // The page plugin is registered in the call context before the folder check, so it
            // stays registered even when the check throws. Current is set only after the check
            // passes.
            CallContext.Current.RegisterObject(pagePluginViewModel);
            if (!Directory.Exists(pluginContext.PluginPath.PhysicalPath))
                throw new Exception(string.Format("Plugin bulunamadı.Plugin name:{0}", pluginInfo.PluginName));
            Current = pluginContext;
            return pluginContext;
        }


        /// <summary>
        /// Returns the StringValue of the property whose Key matches exactly (case-sensitive), or
        /// null when none does. SingleOrDefault throws InvalidOperationException if two properties
        /// share the key.
        /// </summary>
        public string GetProperty(string key)
        {

            var property = PluginProperty.SingleOrDefault(i => i.Key == key);
            if (property != null) return property.StringValue;
            return null;
        }
    }
}
