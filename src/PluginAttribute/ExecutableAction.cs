using JALNOREL.Common.Extension;
using System;
using System.ComponentModel;

namespace Jalnorel.UI.Framework.PluginAttribute
{
    /// <summary>
    /// Eklenti Action Konfigürasyonları.
    /// </summary>
    public class ExecutableAction : System.Attribute
    {
        /// <summary>
        /// aılar tanımlanadığı takdirde eklenti Page Scope' da kullanılır ve routing değeri okunur.
        /// </summary>
        /// <value>The name of the route.</value>
        [DefaultValue("Default")]
        public string RouteName { get; set; }



        /// <summary>
        /// Named arguments in an attribute usage are assigned after the constructor runs, so they
        /// override whatever ApplyDefaultValues sets.
        /// </summary>
        public ExecutableAction()
        {
            this.ApplyDefaultValues();
        }

    }
}
