/*
 * Declares four attributes that carry only a settable Name and contain no logic. Without
 * AttributeUsage, each can mark any target, at most once. They take effect only where other code
 * reads them.
 */
using System;

namespace Jalnorel.UI.Framework.PluginAttribute
{
    public class ManagementActionAttribute : Attribute
    {
        public string Name
        {
            get;
            set;
        }
    }
    public class AdminControllerAttribute : Attribute
    {
        public string Name
        {
            get;
            set;
        }
    }  
    public class UIActionAttribute : Attribute
    {
        public string Name
        {
            get;
            set;
        }
    }
    public class UIControllerAttribute : Attribute
    {
        public string Name
        {
            get;
            set;
        }
    }    
}
