// Stand-in for the game's score-and-gold PHP web server: a small HTTP server on 127.0.0.1 serving exactly what PHP_Manager requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ScoreServer
{
    public sealed class ScoreServer : IDisposable
    {
        public const string SavePhpUrl = "/save_score.php";
        public const string GetTopPhpUrl = "/top_scores.php";
        public const string SaveStatsUrl = "/save_stats.php";
        public const string GetStatsUrl = "/get_stats.php";

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, string> scores = new Dictionary<string, string>();
        readonly Dictionary<string, string> golds = new Dictionary<string, string>();
        readonly string file;

        public string Url { get; private set; }

        ScoreServer(int port, string file)
        {
            this.file = file;
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            if (file != null && File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split('\t');
                    (parts[0] == "S" ? scores : golds)[parts[1]] = parts[2];
                }
            }
        }

        public static ScoreServer Start(int port = 0, string file = null)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            ScoreServer server = new ScoreServer(port, file);
            server.listener.Start();
            new Thread(server.Loop) { IsBackground = true }.Start();
            return server;
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                int status = 200;
                string body;
                try
                {
                    lock (scores)
                    {
                        body = Answer(context.Request, ref status);
                    }
                }
                catch (Exception)
                {
                    status = 400;
                    body = "bad request";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                try
                {
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        string Answer(HttpListenerRequest request, ref int status)
        {
            string path = request.Url.AbsolutePath;
            while (path.Contains("//"))
            {
                path = path.Replace("//", "/");
            }
            var query = request.QueryString;
            if (request.HttpMethod != "GET")
            {
                path = "";
            }
            if (path == "/")
            {
                return "ok";
            }
            if (path == SavePhpUrl)
            {
                scores[query["hash"]] = query["name"] + "," + query["data"];
                string last = query["last_hash"];
                if (!string.IsNullOrEmpty(last) && last != query["hash"])
                {
                    scores.Remove(last);
                }
                Save();
                return "";
            }
            if (path == GetTopPhpUrl)
            {
                return string.Concat(scores.Keys.Select(hash => hash + "\n"));
            }
            if (path.StartsWith("/top_scores/") && scores.TryGetValue(Uri.UnescapeDataString(path.Substring(12)), out string score))
            {
                return score;
            }
            if (path == SaveStatsUrl)
            {
                golds[query["hash"]] = query["golds"];
                Save();
                return "";
            }
            if (path == GetStatsUrl)
            {
                return golds.TryGetValue(query["hash"] ?? "", out string gold) ? "golds:" + gold : "";
            }
            status = 404;
            return "not found";
        }

        void Save()
        {
            if (file != null)
            {
                File.WriteAllLines(file, scores.Select(e => "S\t" + e.Key + "\t" + e.Value).Concat(golds.Select(e => "G\t" + e.Key + "\t" + e.Value)));
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
