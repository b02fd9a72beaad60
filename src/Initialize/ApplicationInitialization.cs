/*
 * Queues initializer callbacks with a priority and runs them later in one pass.
 * RegisterInitializerMethod only appends to the queue. Execute invokes every queued method and
 * then empties the queue, so a second Execute does nothing until new methods are registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Jalnorel.UI.Framework.Initialize
{
    public static class ApplicationInitialization
    {
        private static readonly List<InitializationItem> items = new List<InitializationItem>();

        public static void RegisterInitializerMethod(Action method, int priority)
        {
            items.Add(new InitializationItem()
            {
                InitializeMethod = method,
                Priority = priority
            });
        }

        public static void Execute()
        {
            lock (items)
            {
                // This is a stable ascending sort. Priorities 5, 1, 5 run as 1 first, then both 5s
                // in the order they were registered.
                foreach (InitializationItem initializationItem in items.OrderBy(it => it.Priority))
                {
                    initializationItem.InitializeMethod();
                }
                items.Clear();
            }
        }

        private class InitializationItem
        {
            public Action InitializeMethod { get; set; }
            public int Priority { get; set; }
        }
    }
}
