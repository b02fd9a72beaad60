/*
 * Holds one page's path, layout and view model. EnabledCache is read from SettingContext.Current
 * on every access and is true whenever a cache is configured there.
 */
using Jalnorel.UI.Framework.Models.Templates;
using JALNOREL.Common;
using JALNOREL.Common.Models.ViewModels;


namespace Jalnorel.UI.Framework.Models.Pages
{
    public class Page
    {
        public Page()
        {

        }

        public string FullPath { get; set; }
        public Layout Layout { get; set; }
        public bool EnabledCache { get { return SettingContext.Current.Cache != null; } }
        public PageViewModel PageModel { get; set; }

    }
}
