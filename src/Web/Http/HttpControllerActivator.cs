/*
 * Plugs into Web API controller activation, but Create returns null for every request, whatever
 * controller type is asked for. The nested Release type wraps an action and runs it when disposed.
 */
using Autofac;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Web.Http.Controllers;

namespace Jalnorel.UI.Framework.Web.Http
{
    public class HttpControllerActivator : System.Web.Http.Dispatcher.IHttpControllerActivator
    {
        private class Release : IDisposable
        {
            private readonly Action _release;
            public Release(Action release)
            {
                _release = release;
            }

            public void Dispose()
            {
                // Runs the stored action on every call, so disposing twice runs it twice.
                _release();
            }
        }

        public IHttpController Create(HttpRequestMessage request, HttpControllerDescriptor controllerDescriptor, Type controllerType)
        {
            return null;
        }
    }
}
