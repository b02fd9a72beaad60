/*
 * Picks an action by the submit button that was posted. The method qualifies when the request
 * carries a value under the key Name:Argument.
 */
using System.Reflection;
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    using System;

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class MultipleSubmitAttribute : ActionNameSelectorAttribute
    {
        public string Name { get; set; }
        public string Argument { get; set; }
        public override bool IsValidName(ControllerContext controllerContext, string actionName, MethodInfo methodInfo)
        {
            bool isValidName = false;
            var keyValue = string.Format("{0}:{1}", Name, Argument);
            ValueProviderResult value = controllerContext.Controller.ValueProvider.GetValue(keyValue);

            if (value != null)
            {
                // With Name "action" and Argument "Save", a posted "action:Save" key sets the
                // route value action to Save.
                controllerContext.Controller.ControllerContext.RouteData.Values[Name] = Argument;
                isValidName = true;
            }

            return isValidName;
        }
    }
}
