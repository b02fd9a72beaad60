/*
 * Adds a controller extension that returns a raw JSON string unchanged as the action result.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.Web.Mvc.Result
{
    public static class ControllerExtension
    {
        public static JsonStringResult JsonString(this Controller controller, string json)
        {
            return new JsonStringResult(json);
        }
    }
}
