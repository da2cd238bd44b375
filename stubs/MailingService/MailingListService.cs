// Stand-in for the outside mailing-list web service that the newsletter signup posts to (it cannot be had here):
// a small HTTP server on this machine that takes a subscriber's JSON, records the address and answers as a list would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;

namespace MailingServiceStandIn
{
    public sealed class MailingListService : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<string> subscribers = new List<string>();

        /// <summary>The service's base address (http://127.0.0.1:port/), to which the method path is appended.</summary>
        public string Address { get; }

        public MailingListService()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>The addresses subscribed so far, in order.</summary>
        public string[] Subscribers
        {
            get { lock (subscribers) { return subscribers.ToArray(); } }
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                context.Response.StatusCode = Handle(context.Request);
                context.Response.Close();
            }
        }

        // POST .../members with {"email_address": ..., "status": "subscribed"}: 200 for a new member, 400 for a known one or bad JSON.
        private int Handle(HttpListenerRequest request)
        {
            if (request.HttpMethod != "POST" || !request.Url.AbsolutePath.EndsWith("/members"))
            {
                return 404;
            }
            string email;
            try
            {
                using (var reader = new StreamReader(request.InputStream))
                using (JsonDocument json = JsonDocument.Parse(reader.ReadToEnd()))
                {
                    email = json.RootElement.GetProperty("email_address").GetString();
                }
            }
            catch (Exception)
            {
                return 400;
            }
            lock (subscribers)
            {
                if (subscribers.Contains(email))
                {
                    return 400;
                }
                subscribers.Add(email);
            }
            return 200;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
