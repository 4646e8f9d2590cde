// Stand-in for the BMS analytics backend: a local HTTP server that stores what is sent and answers {"code":0} only to a well-formed save_op_data POST ({"code":1} to other bodies, 404 to other paths).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;

namespace Stubs.Bms
{
    public sealed class BmsRequest
    {
        public string Method;
        public string Path;
        public string Body;

        // The game posts "app_name=..&version=..&open_id=..&platform_name=android&d_data=[...]" without URL-encoding.
        public string Field(string key)
        {
            if (Body == null) return null;
            if (key == "d_data")
            {
                if (Body.StartsWith("d_data=")) return Body.Substring(7);
                int i = Body.IndexOf("&d_data=", StringComparison.Ordinal);
                return i < 0 ? null : Body.Substring(i + 8);
            }
            foreach (var part in Body.Split('&'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq) == key) return part.Substring(eq + 1);
            }
            return null;
        }
    }

    public static class BmsServer
    {
        private static readonly object gate = new object();
        private static readonly List<BmsRequest> requests = new List<BmsRequest>();
        private static HttpListener listener;

        private static string baseUrl;

        static BmsServer()
        {
            EngineHost.OnReset += Clear;
        }

        public static IReadOnlyList<BmsRequest> Requests
        {
            get { lock (gate) return requests.ToList(); }
        }

        public static void Clear()
        {
            lock (gate) requests.Clear();
        }

        // Starts once (later calls return the same URL). The URL ends with "/".
        public static string Start()
        {
            lock (gate)
            {
                if (listener != null) return baseUrl;
                for (int attempt = 0; ; attempt++)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    var url = "http://127.0.0.1:" + port + "/";
                    var l = new HttpListener();
                    l.Prefixes.Add(url);
                    try
                    {
                        l.Start();
                    }
                    catch (HttpListenerException) when (attempt < 5)
                    {
                        l.Close();
                        continue;
                    }
                    listener = l;
                    baseUrl = url;
                    new Thread(() => Serve(l)) { IsBackground = true, Name = "BmsServer" }.Start();
                    return url;
                }
            }
        }

        private const string SaveOpDataPath = "/common/user_op/save_op_data";

        // The body is the game's form (see BmsRequest.Field): app_name and open_id present, d_data a JSON array.
        private static bool IsSaveOpData(BmsRequest request)
        {
            if (string.IsNullOrEmpty(request.Field("app_name")) || string.IsNullOrEmpty(request.Field("open_id"))) return false;
            var dData = request.Field("d_data");
            if (dData == null) return false;
            try
            {
                using (var doc = JsonDocument.Parse(dData))
                    return doc.RootElement.ValueKind == JsonValueKind.Array;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        private static void Serve(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = l.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    string body;
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    // A base URL ending in "/" plus a path starting with "/" gives "//": treated as one, as common servers do.
                    var path = "/" + ctx.Request.Url.AbsolutePath.TrimStart('/');
                    var request = new BmsRequest { Method = ctx.Request.HttpMethod, Path = path, Body = body };
                    lock (gate)
                        requests.Add(request);
                    int status = path == SaveOpDataPath ? 200 : 404;
                    string answer = status == 404 ? "{\"code\":404,\"msg\":\"not found\"}"
                        : request.Method != "POST" ? "{\"code\":1,\"msg\":\"POST expected\"}"
                        : !IsSaveOpData(request) ? "{\"code\":1,\"msg\":\"app_name, open_id and a d_data JSON array expected\"}"
                        : "{\"code\":0}";
                    var data = Encoding.UTF8.GetBytes(answer);
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.ContentLength64 = data.Length;
                    ctx.Response.OutputStream.Write(data, 0, data.Length);
                    ctx.Response.Close();
                }
                catch (Exception)
                {
                    try { ctx.Response.Abort(); } catch (Exception) { }
                }
            }
        }
    }
}
