/*
 * Presents the live request to a plugin as if it were addressed to the plugin's own URL. The
 * constructor splits that URL into an app-relative path and a query string, and builds an absolute
 * URL from the current scheme and host. All path members return that path, and other members fall
 * through to the wrapped request. A POST is reported as a GET unless its posturl field carries
 * this plugin's UniqId. In that case the page plugin is redirected to the posted plugin,
 * controller and action, and the method stays POST.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using Jalnorel.UI.Framework.Collection;
using JALNOREL.Common.Extension;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Services;

namespace Jalnorel.UI.Framework.PluginArea
{
    public class PluginHttpRequest : HttpRequestWrapper
    {
        private readonly NameValueCollection _queryString = new NameValueCollection();
        private readonly string _absolutePath;
        private readonly string _appRelativeCurrentExecutionFilePath;
        private readonly string _httpMethod;
        private readonly Uri _url;
        public PagePluginViewModel PagePlugin;

        public PluginHttpRequest(HttpRequest httpRequest, PluginContext pluginContext, string pluginUrl = null)
            : base(httpRequest)
        {
            if (pluginUrl == null)
            {
                // Defaults to the plugin base URL. For example, a PluginBaseUrl of "Blog" gives
                // "~/Blog/".
                pluginUrl = "~/" + PluginContext.PluginBaseUrl + "/";
            }

            _appRelativeCurrentExecutionFilePath = pluginUrl;
            var index = pluginUrl.IndexOf('?');

            if (index != -1)
            {
                _appRelativeCurrentExecutionFilePath = pluginUrl.Substring(0, index);

                // A trailing '?' with nothing after it leaves the query string empty. For example,
                // "~/Blog/?id=5" gives the path "~/Blog/" and the query id=5.
                if (index < pluginUrl.Length - 1)
                {
                    _queryString = new HttpValueCollection(pluginUrl.Substring(index + 1), true, false, Encoding.UTF8);
                }
            }

            // Removes every '~', so "~/Blog/" becomes "/Blog/". This path is resolved against the
            // scheme and authority only, so the page's own path and query are dropped.
            _absolutePath = _appRelativeCurrentExecutionFilePath.Replace("~", "");
            _url =
                new Uri(
                    new Uri(httpRequest.Url.Scheme + "://" + httpRequest.Url.Authority),
                    _absolutePath);
            _httpMethod = httpRequest.HttpMethod;

            // Bu posting işlemi sıkıntılı bir iş admin sitesi üzerinde yayınlanan sayfa üzerindeki controllerlarin sitede çalıştırılması için çıkıldı.
            // Ajax larda çalıştırılacak pluginlere post işlemini buna göre düzenlemek zorunda kaldım.
            if (pluginContext != null && httpRequest.HttpMethod.ToUpper() == "POST")
            {
                // Defaults to GET so that a form posted for another plugin does not reach this
                // plugin's POST actions.
                _httpMethod = "GET";
                var postUrl = httpRequest.Form["posturl"];

                if (postUrl != null)
                {
                    // The expected format is PluginName.Controller.Action.UniqId. Fewer than four
                    // parts leaves the request as a GET, and parts after the fourth are ignored.
                    var valuesForPlugin = postUrl.Split('.');

                    if (valuesForPlugin.Length >= 4)
                    {
                        var formPostModel = new FormPostModel
                        {
                            PluginName = valuesForPlugin[0],
                            Controller = valuesForPlugin[1],
                            Action = valuesForPlugin[2],
                            UniqId = valuesForPlugin[3],
                        };

                        if (pluginContext.PagePlugin.UniqId == formPostModel.UniqId)
                        {
                            // Dots separate the fields, so the plugin name is sent with
                            // underscores. For example, "My_Plugin.Home.Save.x1" selects plugin
                            // "My.Plugin", controller Home and action Save.
                            pluginContext.PagePlugin.PluginName = formPostModel.PluginName.Replace("_", ".");
                            pluginContext.PagePlugin.Controller = formPostModel.Controller;
                            pluginContext.PagePlugin.Action = formPostModel.Action;
                            _httpMethod = "POST";
                        }
                    }
                }
            }
        }

        public override string AppRelativeCurrentExecutionFilePath
        {
            get { return _appRelativeCurrentExecutionFilePath; }
        }

        /// <summary>
        /// Fixed at "/" to match the paths above, which are all built from the site root.
        /// </summary>
        public override string ApplicationPath
        {
            get { return "/"; }
        }

        public override string CurrentExecutionFilePath
        {
            get { return _absolutePath; }
        }

        public override string Path
        {
            get { return _absolutePath; }
        }

        public override string PathInfo
        {
            // Always empty, so routing sees only the plugin path.
            get { return ""; }
        }

        public override string FilePath
        {
            get { return _absolutePath; }
        }

        public override Uri Url
        {
            get { return _url; }
        }

        public override NameValueCollection QueryString
        {
            get { return _queryString; }
        }

        public override string HttpMethod
        {
            get { return _httpMethod; }
        }
    }

    /// <summary>
    /// Holds the four fields split out of a posturl value.
    /// </summary>
    internal class FormPostModel
    {
        public string PluginName { get; set; }
        public string Controller { get; set; }
        public string Action { get; set; }
        public string UniqId { get; set; }
    }
}
