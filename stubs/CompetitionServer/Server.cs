// Stand-in for the competition web service, a game's server that can't be had: an HttpListener on
// 127.0.0.1 that answers the game's requests from a JSON file of competitions, keeps contestants
// and scores while it runs, and refuses a wrong api-key header.
// File: {"apiKey": "...", "competitions": [{"id": 1, "parse_game_id": "...", "active": true,
// "description": "...", "pin": 1234}]}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace CompetitionServer
{
    public class Server
    {
        readonly HttpListener listener = new HttpListener();
        readonly JsonObject config;
        readonly List<(int id, int competition, string nickname)> contestants = new List<(int, int, string)>();
        public readonly List<(string contestant, string level, string score)> scores = new List<(string, string, string)>();
        int nextContestant = 1;

        public static void Main(string[] args)
        {
            var server = new Server(int.Parse(args[0]), args[1]);
            Console.WriteLine("Competition server on http://127.0.0.1:" + args[0] + "/");
            server.Run();
        }

        public Server(int port, string file)
        {
            config = JsonNode.Parse(File.ReadAllText(file)).AsObject();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
        }

        /// <summary>Answers requests on a background thread until Stop.</summary>
        public void Start() { new Thread(Run) { IsBackground = true }.Start(); }

        public void Stop() { listener.Close(); }

        void Run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
                .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
            string path = context.Request.Url.AbsolutePath.Trim('/');
            JsonObject answer;
            if (context.Request.Headers["api-key"] != (string)config["apiKey"])
            {
                context.Response.StatusCode = 401;
                answer = new JsonObject { ["success"] = false, ["message"] = "wrong api key" };
            }
            else
                answer = Handle(path, form);
            Console.WriteLine(path + " " + body + " -> " + answer.ToJsonString());
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        string Get(Dictionary<string, string> form, string key) { return form.TryGetValue(key, out string v) ? v : ""; }

        JsonObject Handle(string path, Dictionary<string, string> form)
        {
            var games = config["competitions"].AsArray().Select(c => c.AsObject())
                .Where(c => (string)c["parse_game_id"] == Get(form, "parse_game_id")).ToList();
            var active = games.FirstOrDefault(c => (bool)c["active"]);
            switch (path)
            {
                case "":
                    return new JsonObject
                    {
                        ["success"] = true,
                        ["data"] = new JsonObject { ["competitions_active"] = active != null, ["description"] = (string)active?["description"] },
                    };
                case "join":
                    var competition = games.FirstOrDefault(c => (bool)c["active"] && c["pin"].ToString() == Get(form, "pin"));
                    if (competition == null) return Failure("wrong pin");
                    int id = (int)competition["id"];
                    if (contestants.Any(c => c.competition == id && c.nickname == Get(form, "nickname"))) return Failure("already joined");
                    contestants.Add((nextContestant, id, Get(form, "nickname")));
                    return new JsonObject { ["success"] = true, ["competition_id"] = id, ["contestant_id"] = nextContestant++ };
                case "leave":
                    contestants.RemoveAll(c => c.id.ToString() == Get(form, "contestant_id"));
                    return new JsonObject { ["success"] = true };
                case "score":
                    if (!contestants.Any(c => c.id.ToString() == Get(form, "contestant_id"))) return Failure("unknown contestant");
                    scores.Add((Get(form, "contestant_id"), Get(form, "level_id"), Get(form, "score")));
                    return new JsonObject { ["success"] = true };
            }
            return Failure("unknown request");
        }

        static JsonObject Failure(string message) { return new JsonObject { ["success"] = false, ["message"] = message }; }
    }
}
