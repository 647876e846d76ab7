// Stand-in for the receipt-validation server: HTTP on 127.0.0.1, "true" only for a purchase token the billing stand-in issued for that product.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using UnityEngine.Purchasing;

namespace Receipts
{
    /// <summary>Takes the game's form (os, gameId, uuid, payload = {packageName, productId, token}); Dispose stops it.</summary>
    public sealed class ReceiptServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public int Port { get; }

        ReceiptServer(int port)
        {
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Opens the server on a free port.</summary>
        public static ReceiptServer Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new ReceiptServer(port);
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(Valid(HttpUtility.ParseQueryString(form)["payload"]) ? "true" : "false");
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer);
                context.Response.Close();
            }
        }

        static bool Valid(string payload)
        {
            try
            {
                JsonElement p = JsonSerializer.Deserialize<JsonElement>(payload);
                return UnityPurchasing.Issued(p.GetProperty("productId").GetString(), p.GetProperty("token").GetString());
            }
            catch (Exception) { return false; }
        }

        public void Dispose() => listener.Close();
    }
}
