// Stand-in for the Parse SDK together with its server: objects, users, the current session and
// the answers of cloud functions live in one JSON store file (the setting PARSE_STORE):
// {"classes": {"ClassName": [{"objectId": ..., ...}]}, "session": userId, "functions": {"name": answer}}.
// Users are the class "_User" with "username", "password" and, for Facebook, "facebookId".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Parse
{
    static class ParseStore
    {
        static readonly object gate = new object();

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PARSE_STORE");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "quantummoves-parse.json") : path;
            }
        }

        /// <summary>Runs a change or a read on the store as the file holds it, then writes it back.</summary>
        internal static T Use<T>(Func<JsonObject, T> action)
        {
            lock (gate)
            {
                string path = FilePath;
                JsonObject root = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
                T result = action(root);
                File.WriteAllText(path, root.ToJsonString());
                return result;
            }
        }

        internal static JsonArray Class(JsonObject root, string className)
        {
            if (!(root["classes"] is JsonObject classes)) root["classes"] = classes = new JsonObject();
            if (!(classes[className] is JsonArray rows)) classes[className] = rows = new JsonArray();
            return rows;
        }

        internal static JsonNode ToNode(object value)
        {
            if (value is ParseObject o) return new JsonObject { ["__type"] = "Pointer", ["className"] = o.ClassName, ["objectId"] = o.ObjectId };
            if (value is System.Collections.IEnumerable list && !(value is string) && !(value is System.Collections.IDictionary))
                return new JsonArray(list.Cast<object>().Select(ToNode).ToArray());
            return JsonSerializer.SerializeToNode(value);
        }
    }

    public class ParseObject
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ParseObject(string className) { ClassName = className; }

        public string ClassName { get; }
        public string ObjectId { get; internal set; }

        internal static T FromRow<T>(string className, JsonObject row) where T : ParseObject
        {
            T obj = typeof(T) == typeof(ParseUser) || className == "_User" ? (T)(ParseObject)new ParseUser() : (T)new ParseObject(className);
            foreach (var pair in row)
                if (pair.Key == "objectId") obj.ObjectId = pair.Value.GetValue<string>();
                else obj.values[pair.Key] = pair.Value?.DeepClone();
            return obj;
        }

        public object this[string key]
        {
            set { values[key] = value; }
        }

        public bool ContainsKey(string key) { return values.ContainsKey(key); }

        public T Get<T>(string key)
        {
            object v = values[key];
            if (v is JsonNode n) return n.Deserialize<T>();
            if (v is T t) return t;
            return (T)Convert.ChangeType(v, typeof(T));
        }

        public bool TryGetValue<T>(string key, out T result)
        {
            result = default;
            if (!values.ContainsKey(key) || values[key] == null) return false;
            result = Get<T>(key);
            return true;
        }

        internal JsonObject ToRow()
        {
            var row = new JsonObject { ["objectId"] = ObjectId };
            foreach (var pair in values) row[pair.Key] = pair.Value is JsonNode n ? n.DeepClone() : ParseStore.ToNode(pair.Value);
            return row;
        }

        /// <summary>The object id is given at once; the save itself runs in the background.</summary>
        public Task SaveAsync()
        {
            // Unlike Parse, which leaves ObjectId null until the server has answered the save.
            if (ObjectId == null) ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
            JsonObject row = ToRow();
            return Task.Run(() => ParseStore.Use(root =>
            {
                JsonArray rows = ParseStore.Class(root, ClassName);
                JsonNode old = rows.FirstOrDefault(r => (string)r["objectId"] == ObjectId);
                if (old != null) rows.Remove(old);
                rows.Add(row);
                return true;
            }));
        }

        public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }
    }

    public class ParseUser : ParseObject
    {
        public ParseUser() : base("_User") { }

        public string Username { get { return ContainsKey("username") ? Get<string>("username") : null; } }

        /// <summary>
        /// Each read rebuilds a new ParseUser from the file, so two reads never give the same
        /// object, unlike Parse, which caches the current user.
        /// </summary>
        public static ParseUser CurrentUser
        {
            get
            {
                return ParseStore.Use(root =>
                {
                    string id = (string)root["session"];
                    JsonNode row = id == null ? null : ParseStore.Class(root, "_User").FirstOrDefault(r => (string)r["objectId"] == id);
                    return row == null ? null : FromRow<ParseUser>("_User", row.AsObject());
                });
            }
        }

        /// <summary>Faults when no user has that name and password.</summary>
        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            return Task.Run(() => ParseStore.Use(root =>
            {
                JsonNode row = ParseStore.Class(root, "_User").FirstOrDefault(r => (string)r["username"] == username && (string)r["password"] == password);
                // The fault is an InvalidOperationException, unlike Parse, which faults with a
                // ParseException coded ObjectNotFound.
                if (row == null) throw new InvalidOperationException("invalid login parameters");
                root["session"] = (string)row["objectId"];
                return FromRow<ParseUser>("_User", row.AsObject());
            }));
        }

        public static void LogOut() { ParseStore.Use(root => root["session"] = null); }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className;
        readonly List<(string key, JsonNode value)> conditions = new List<(string, JsonNode)>();
        string orderKey;
        int limit = 100;

        internal ParseQuery(string className) { this.className = className; }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            conditions.Add((key, ParseStore.ToNode(value)));
            return this;
        }

        public ParseQuery<T> OrderByDescending(string key)
        {
            orderKey = key;
            return this;
        }

        public ParseQuery<T> Limit(int count)
        {
            limit = count;
            return this;
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            return Task.Run(() => ParseStore.Use(root =>
            {
                IEnumerable<JsonObject> rows = ParseStore.Class(root, className).Select(r => r.AsObject())
                    .Where(r => conditions.All(c => JsonNode.DeepEquals(r[c.key], c.value)));
                // Only numeric values sort here, a missing key goes last and a string makes
                // GetValue<double> throw, unlike Parse, which also orders strings and dates.
                if (orderKey != null) rows = rows.OrderByDescending(r => r[orderKey]?.GetValue<double>() ?? double.MinValue);
                return rows.Take(limit).Select(r => ParseObject.FromRow<T>(className, r)).ToList().AsEnumerable();
            }));
        }
    }

    public static class ParseCloud
    {
        /// <summary>Answers from the store's functions map; a function it lacks faults the task.</summary>
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            return Task.Run(() => ParseStore.Use(root =>
            {
                JsonNode answer = root["functions"]?[name];
                if (answer == null) throw new InvalidOperationException("function not found: " + name);
                return answer.Deserialize<T>();
            }));
        }
    }

    public static class ParseFacebookUtils
    {
        /// <summary>Logs in the user linked to that Facebook id, creating it the first time.</summary>
        public static Task<ParseUser> LogInAsync(string userId, string accessToken, DateTime expiration)
        {
            return Task.Run(() => ParseStore.Use(root =>
            {
                JsonArray users = ParseStore.Class(root, "_User");
                JsonNode row = users.FirstOrDefault(r => (string)r["facebookId"] == userId);
                if (row == null)
                    users.Add(row = new JsonObject { ["objectId"] = Guid.NewGuid().ToString("N").Substring(0, 10), ["username"] = "fb" + userId, ["facebookId"] = userId });
                root["session"] = (string)row["objectId"];
                return ParseObject.FromRow<ParseUser>("_User", row.AsObject());
            }));
        }
    }
}
