// Stand-in for the game's web API server (not the real one): an HTTP server on 127.0.0.1 that
// answers the routes the Unity client and the room plug-in call (register, login, rename, gems,
// rankings, receipts, match records, download config and files), keeping its players in a file.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServerStandIn
{
    public sealed class GameServer
    {
        private static readonly string[] GemIds = { "b101", "b102", "c101", "c102", "c103" };
        private static readonly string[] RankTables = { "score", "accusation", "judgment", "witchhunt", "servant", "witch" };
        private static readonly JsonSerializerOptions JsonOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly JsonSerializerOptions StateOptions = new() { IncludeFields = true };

        private sealed class Player
        {
            public string Id;
            public string Name;
            public string GoogleId;
            public string AppleId;
            public string Token;
            public int EquipSlots = 3;
            public Dictionary<string, int> Gems = GemIds.ToDictionary(g => g, g => 3);
            public Dictionary<string, int> Scores = RankTables.ToDictionary(t => t, t => 0);
        }

        /// <summary>What the state file holds: the players and the next id.</summary>
        private sealed class State
        {
            public List<Player> Players;
            public int NextId;
        }

        /// <summary>An error answer: HTTP status plus the code put in the JSON body.</summary>
        private sealed class ApiError : Exception
        {
            public readonly int Status;
            public readonly int Code;
            public ApiError(int status, int code) { Status = status; Code = code; }
        }

        private readonly object _lock = new();
        private readonly List<Player> _players = new();   // in registration order
        private readonly HashSet<string> _withheld = new();   // files answered 404, as if lost
        private readonly Dictionary<string, Player> _byToken = new();
        private readonly HttpListener _listener = new();
        private readonly string _stateFile;
        private string _announcement = "歡迎來到遊戲！<br>本週活動開跑。";
        private int _nextId = 1;

        /// <summary>Base URL with a trailing slash, e.g. "http://127.0.0.1:5123/".</summary>
        public string Url { get; }

        private GameServer(int port, string stateFile)
        {
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _stateFile = stateFile;
            if (stateFile == null || !File.Exists(stateFile)) return;
            var state = JsonSerializer.Deserialize<State>(File.ReadAllText(stateFile), StateOptions);
            _players.AddRange(state.Players);
            _nextId = state.NextId;
            foreach (var player in _players.Where(p => p.Token != null)) _byToken[player.Token] = player;
        }

        /// <summary>
        /// Starts a server on 127.0.0.1, on the given port or a free one when port is 0; with a state file,
        /// its players are read from it and written to it on each change.
        /// </summary>
        public static GameServer Start(int port = 0, string stateFile = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var server = new GameServer(port, stateFile);
            server._listener.Start();
            _ = server.AcceptLoop();
            return server;
        }

        public void Stop()
        {
            _listener.Close();
        }

        // ---- Test helpers ----

        /// <summary>From now on the file (e.g. "SHOP_INFO_002.png") fails to download.</summary>
        public void Withhold(string fileName)
        {
            lock (_lock) _withheld.Add(fileName);
        }

        public void SetAnnouncement(string post)
        {
            lock (_lock) _announcement = post;
        }

        public void SetGems(string playerId, int b101, int b102, int c101, int c102, int c103)
        {
            lock (_lock)
            {
                var gems = Known(playerId).Gems;
                gems["b101"] = b101; gems["b102"] = b102; gems["c101"] = c101; gems["c102"] = c102; gems["c103"] = c103;
                Save();
            }
        }

        public void SetEquipSlots(string playerId, int count)
        {
            lock (_lock)
            {
                Known(playerId).EquipSlots = count;
                Save();
            }
        }

        public int RankScore(string playerId, string table)
        {
            lock (_lock)
            {
                if (!RankTables.Contains(table)) throw new ArgumentException("Unknown rank table: " + table);
                return Known(playerId).Scores[table];
            }
        }

        public string PlayerIdByName(string name)
        {
            lock (_lock) return _players.FirstOrDefault(p => p.Name == name)?.Id;
        }

        /// <summary>Writes the players to the state file, if there is one (called under the lock).</summary>
        private void Save()
        {
            if (_stateFile != null)
                File.WriteAllText(_stateFile, JsonSerializer.Serialize(new State { Players = _players, NextId = _nextId }, StateOptions));
        }

        private Player Known(string playerId)
        {
            return _players.FirstOrDefault(p => p.Id == playerId) ?? throw new KeyNotFoundException("Unknown player: " + playerId);
        }

        // ---- HTTP plumbing ----

        private async Task AcceptLoop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }   // listener closed
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath.TrimStart('/');
                if (context.Request.HttpMethod == "GET" && path.StartsWith("files/"))
                {
                    ServeFile(response, path.Substring("files/".Length));
                    return;
                }
                object data;
                try
                {
                    // The body is read before taking the lock, so a slow sender holds up no one else.
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                    lock (_lock)
                    {
                        data = Route(context.Request.HttpMethod, path, context.Request, body);
                        if (context.Request.HttpMethod == "POST") Save();
                    }
                }
                catch (ApiError error)
                {
                    WriteJson(response, error.Status, error.Code, new { });
                    return;
                }
                WriteJson(response, 200, 200, data);
            }
            catch (Exception)
            {
                try { WriteJson(response, 500, 5000, new { }); } catch (Exception) { }
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        private void ServeFile(HttpListenerResponse response, string fileName)
        {
            var file = ServedFiles.All.FirstOrDefault(f => f.FileName == fileName);
            bool withheld;
            lock (_lock) withheld = _withheld.Contains(fileName);
            if (file == null || withheld)
            {
                WriteJson(response, 404, 4040, new { });
                return;
            }
            response.StatusCode = 200;
            response.ContentType = file.ContentType;
            response.ContentLength64 = file.Bytes.Length;
            response.OutputStream.Write(file.Bytes);
        }

        private static void WriteJson(HttpListenerResponse response, int status, int code, object data)
        {
            var body = new { code, server_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), data };
            byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(body, JsonOptions);
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes);
        }

        // ---- Routes (called under the lock) ----

        private object Route(string method, string path, HttpListenerRequest request, string bodyText)
        {
            if (method == "GET")
            {
                if (path == "api/ping") return new { };
                if (path == "api/config") return Config();
                if (path == "api/announcement_one") return new { post = _announcement };
                if (path == "api/gem") return GemCounts(Authorize(request));
                if (path.StartsWith("api/gem/")) return GemCount(Authorize(request), path.Substring("api/gem/".Length));
                if (path.StartsWith("api/rank/") && RankTables.Contains(path.Substring("api/rank/".Length)))
                    return Rank(Authorize(request), path.Substring("api/rank/".Length));
            }
            else if (method == "POST")
            {
                if (path == "api/register") return Register(Parse(bodyText), null, null);
                if (path == "api/register/google") return RegisterForeign(Parse(bodyText), google: true);
                if (path == "api/register/apple") return RegisterForeign(Parse(bodyText), google: false);
                if (path == "api/login") return Login(Parse(bodyText));
                if (path == "api/rename") return Rename(Authorize(request), Parse(bodyText));
                if (path == "api/foreign/google") return BindGoogle(Authorize(request), Parse(bodyText));
                if (path.StartsWith("api/serv/player_gem_decr/"))
                    return GemDecrease(path.Substring("api/serv/player_gem_decr/".Length), Parse(bodyText));
                if (path == "api/serv/record") return Record(Parse(bodyText));
                if (path == "api/receipt/google" || path == "api/receipt/apple")
                {
                    Authorize(request);
                    throw new ApiError(400, 4101);   // no store to verify against: always refused
                }
            }
            throw new ApiError(404, 4040);
        }

        private object Config()
        {
            var groups = new Dictionary<string, object>();
            foreach (string group in ServedFiles.Groups)
            {
                groups[group] = ServedFiles.All.Where(f => f.Group == group)
                    .Select(f => new { name = f.Name, url = Url + "files/" + f.FileName, md5 = f.Md5 }).ToArray();
            }
            return groups;
        }

        private object Register(JsonElement body, string googleId, string appleId)
        {
            string name = Text(body, "name");
            CheckName(name);
            var player = new Player { Id = "p" + _nextId++, Name = name, GoogleId = googleId, AppleId = appleId };
            _players.Add(player);
            return new { id = player.Id };
        }

        private object RegisterForeign(JsonElement body, bool google)
        {
            string foreignId = Text(body, "id");
            if (string.IsNullOrEmpty(foreignId)) throw new ApiError(400, 4000);
            var bound = _players.FirstOrDefault(p => (google ? p.GoogleId : p.AppleId) == foreignId);
            if (bound != null) return new { id = bound.Id };
            return google ? Register(body, foreignId, null) : Register(body, null, foreignId);
        }

        private object Login(JsonElement body)
        {
            string id = Text(body, "id");
            var player = _players.FirstOrDefault(p => p.Id == id)
                ?? _players.FirstOrDefault(p => id != null && (p.GoogleId == id || p.AppleId == id)) ?? throw new ApiError(400, 4001);
            if (player.Token != null) _byToken.Remove(player.Token);
            player.Token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
            _byToken[player.Token] = player;
            return new
            {
                id = player.Id,
                token = player.Token,
                name = player.Name,
                gem_list = GemIds.Where(g => player.Gems[g] > 0).ToArray(),
                equip = Enumerable.Range(0, player.EquipSlots).Select(_ => new[] { 0, 0, 0 }).ToArray(),
            };
        }

        private object Rename(Player player, JsonElement body)
        {
            string name = Text(body, "name");
            CheckName(name);
            player.Name = name;
            return new { };
        }

        private object Rank(Player me, string table)
        {
            var ranked = _players.Where(p => p.Scores[table] > 0)
                .OrderByDescending(p => p.Scores[table]).ToList();   // stable: ties keep registration order
            int position = ranked.IndexOf(me);
            return new
            {
                me = new { rank = position < 0 ? "-" : (position + 1).ToString(CultureInfo.InvariantCulture), score = me.Scores[table] },
                rank = ranked.Take(10).Select(p => new { name = p.Name, score = p.Scores[table] }).ToArray(),
            };
        }

        private static object GemCounts(Player player)
        {
            return GemIds.ToDictionary(g => g, g => player.Gems[g]);
        }

        private static object GemCount(Player player, string gemId)
        {
            if (!player.Gems.TryGetValue(gemId, out int count)) throw new ApiError(400, 4005);
            return new { count };
        }

        private object GemDecrease(string playerId, JsonElement body)
        {
            var player = _players.FirstOrDefault(p => p.Id == playerId) ?? throw new ApiError(400, 4001);
            foreach (string gem in GemIds)
                player.Gems[gem] = Math.Max(0, player.Gems[gem] - Math.Max(0, Number(body, gem)));
            return GemCounts(player);
        }

        private object BindGoogle(Player player, JsonElement body)
        {
            string googleId = Text(body, "id");
            if (string.IsNullOrEmpty(googleId)) throw new ApiError(400, 4000);
            if (_players.Any(p => p != player && p.GoogleId == googleId)) throw new ApiError(400, 4006);
            player.GoogleId = googleId;
            return new { };
        }

        private object Record(JsonElement body)
        {
            int credited = 0;
            if (body.TryGetProperty("players", out var list) && list.ValueKind == JsonValueKind.Array)
            {
                foreach (var entry in list.EnumerateArray())
                {
                    var player = _players.FirstOrDefault(p => p.Id == Text(entry, "player_id"));
                    if (player == null) continue;
                    int score = Number(entry, "score");
                    player.Scores["score"] += score;
                    string roleTable = Number(entry, "role") switch
                    {
                        1 => "witch",
                        2 => "servant",
                        3 => "witchhunt",
                        4 => "judgment",
                        5 => "accusation",
                        _ => null,
                    };
                    if (roleTable != null) player.Scores[roleTable] += score;
                    credited++;
                }
            }
            return new { players = credited };
        }

        // ---- Checks and body reading ----

        private Player Authorize(HttpListenerRequest request)
        {
            string token = request.Headers["Authorization"];
            if (token == null || !_byToken.TryGetValue(token, out var player)) throw new ApiError(401, 4010);
            return player;
        }

        private void CheckName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) throw new ApiError(400, 4002);
            int length = new StringInfo(name).LengthInTextElements;
            if (length < 2) throw new ApiError(400, 4002);
            if (length > 12) throw new ApiError(400, 4003);
            if (_players.Any(p => p.Name == name)) throw new ApiError(400, 4004);
        }

        private static JsonElement Parse(string text)
        {
            try
            {
                using var document = JsonDocument.Parse(string.IsNullOrWhiteSpace(text) ? "{}" : text);
                if (document.RootElement.ValueKind != JsonValueKind.Object) throw new ApiError(400, 4000);
                return document.RootElement.Clone();
            }
            catch (JsonException)
            {
                throw new ApiError(400, 4000);
            }
        }

        private static string Text(JsonElement obj, string key)
        {
            return obj.ValueKind == JsonValueKind.Object && obj.TryGetProperty(key, out var value)
                && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        private static int Number(JsonElement obj, string key)
        {
            return obj.ValueKind == JsonValueKind.Object && obj.TryGetProperty(key, out var value)
                && value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out int number) ? number : 0;
        }
    }
}
