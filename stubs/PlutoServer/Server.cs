// Stand-in for the game server: listens where NetworkConfig's "Local Sandbox" points (API on 8080 under
// /index.php/api, asset bundles on 8082) and answers each API from answers/<name>.json. Its few rules (the stamina
// a mission takes, a continue's drink or gem, the raid tickets, the tutorial's flags, the trade, the ranking's places,
// the library's entries asked) are those whose results a job's screen shows; it keeps only each device's player (the last user row answered to it), which its next
// login hands back, its monsters, friends, friend requests, gifts, items and stages (the rows answered to it, which
// answers name by the ids sent; /change_monster_flag sets a monster's lock), and the campaign codes each device
// entered: a code is taken once. /search_friend finds a player it knows by friend code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PlutoServer
{
    public static class Server
    {
        public const string ApiUrl = "http://127.0.0.1:8080/";
        public const string AssetUrl = "http://127.0.0.1:8082/";
        const int AssetPort = 8082;
        const string ApiPath = "/index.php/api/";

        // Result codes, as Pluto.Network.ErrorCode names them.
        const int Error_None = 0;
        const int Error_Invalid_Params = 4;
        const int Error_Unknown = 5;
        const int Error_Session_Time_Out = 6;
        const int Error_User_Not_Exist = 15;
        const int Error_Gem_Not_Enough = 24;
        const int Error_Raid_Ticket_Not_Enough = 28;
        const int Error_Stamina_Not_Enough = 29;
        const int Error_He_Has_Been_Selected = 50;
        const int Error_Is_Already_Input_Code = 94;

        // The continue drink's item id (Pluto.Model.Item.Id.ContinueDrink).
        const string ContinueDrink = "4";

        // The APIs whose requests are built without a session id (ContainerHttpRequest's SessionIdUsage.None).
        static readonly string[] WithoutSession = { "launch", "login", "input_takeover" };

        static readonly Regex ApiName = new Regex("^[a-z0-9_]+$");
        static readonly Regex DataField = new Regex(@"^\$data\.(.+)$");
        static readonly JsonSerializerOptions Output = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static readonly object Gate = new object();
        // Session id -> the device that logged in with it; device -> its player's user row.
        static readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        static readonly Dictionary<string, JsonNode> Players = new Dictionary<string, JsonNode>();
        // The tables kept for each device: device -> table -> row id -> the row last answered to it.
        static readonly string[] KeptTables = { "user_monster", "friend", "user_request_friend", "gift", "item", "stage_progress", "raid_info" };
        static readonly Dictionary<string, Dictionary<string, Dictionary<string, JsonNode>>> Kept = new Dictionary<string, Dictionary<string, Dictionary<string, JsonNode>>>();
        static readonly Dictionary<string, JsonNode> LastData = new Dictionary<string, JsonNode>();
        // "device/code" of the campaign codes each device has entered.
        static readonly HashSet<string> CodesEntered = new HashSet<string>();
        // The raid tickets each device has used (a player has RaidTickets).
        static readonly Dictionary<string, int> RaidTicketsUsed = new Dictionary<string, int>();
        const int RaidTickets = 3;
        static int _logins;
        static HttpListener _listener;

        /// <summary>The folder of the answer files: answers/ next to the program.</summary>
        public static string AnswersDirectory
        {
            get { return Path.Combine(AppContext.BaseDirectory, "answers"); }
        }

        /// <summary>Starts listening in the background; does nothing when already started.</summary>
        public static void Start()
        {
            lock (Gate)
            {
                if (_listener != null) return;
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add(ApiUrl);
                listener.Prefixes.Add(AssetUrl);
                listener.Start();
                _listener = listener;
                Task.Run(() => Accept(listener));
            }
        }

        /// <summary>Stops listening and forgets the sessions handed out.</summary>
        public static void Stop()
        {
            lock (Gate)
            {
                if (_listener == null) return;
                _listener.Close();
                _listener = null;
                lock (Sessions) { Sessions.Clear(); Players.Clear(); Kept.Clear(); LastData.Clear(); CodesEntered.Clear(); RaidTicketsUsed.Clear(); }
            }
        }

        /// <summary>The data the client last sent to the API (a copy), or null when it sent none.</summary>
        public static JsonObject Received(string api)
        {
            lock (Sessions)
            {
                JsonNode data;
                return LastData.TryGetValue(api, out data) && data != null ? (JsonObject)data.DeepClone() : null;
            }
        }

        static async Task Accept(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    continue;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        static void Handle(HttpListenerContext context)
        {
            try
            {
                if (context.Request.LocalEndPoint.Port == AssetPort)
                {
                    AnswerAsset(context);
                }
                else
                {
                    AnswerApi(context);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(context.Request.Url.AbsolutePath + " failed: " + e.Message);
                try { context.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { context.Response.Close(); } catch (Exception) { }
            }
        }

        // Asset bundles: any GET answers 200 with an empty body.
        static void AnswerAsset(HttpListenerContext context)
        {
            bool get = context.Request.HttpMethod == "GET" || context.Request.HttpMethod == "HEAD";
            context.Response.StatusCode = get ? 200 : 405;
            context.Response.ContentLength64 = 0;
            Console.WriteLine("asset " + context.Request.Url.AbsolutePath + " " + context.Response.StatusCode);
        }

        static void AnswerApi(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (!path.StartsWith(ApiPath, StringComparison.Ordinal))
            {
                context.Response.StatusCode = 404;
                context.Response.ContentLength64 = 0;
                Console.WriteLine(path + " 404");
                return;
            }
            string name = path.Substring(ApiPath.Length).Trim('/');

            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream))
            {
                body = reader.ReadToEnd();
            }

            string appVersion = "0.0.0";
            JsonNode result = null;
            JsonNode found = null;
            int code;
            JsonObject request = ReadRequest(body);
            if (request == null)
            {
                code = Error_Invalid_Params;
            }
            else
            {
                appVersion = Text(request["app_version"]) ?? appVersion;
                string file = Path.Combine(AnswersDirectory, name + ".json");
                if (!ApiName.IsMatch(name) || !File.Exists(file))
                {
                    code = Error_Unknown;
                    result = new JsonObject();
                }
                else if (Array.IndexOf(WithoutSession, name) < 0 && !KnownSession(Text(request["session_id"])))
                {
                    code = Error_Session_Time_Out;
                }
                else if (name == "input_campaign_code" && !EnterCode(Text(request["session_id"]), Text(request["data"]?["code"])))
                {
                    code = Error_Is_Already_Input_Code;
                }
                else if (name == "start_mission" && (code = SpendStamina(Text(request["session_id"]), request["data"])) != Error_None)
                {
                    lock (Sessions) LastData[name] = request["data"].DeepClone();
                }
                else if (name == "continue_mission" && (code = SpendContinue(Text(request["session_id"]))) != Error_None)
                {
                    lock (Sessions) LastData[name] = null;
                }
                else if (name == "summon_raid" && (code = SpendRaidTicket(Text(request["session_id"]))) != Error_None)
                {
                    lock (Sessions) LastData[name] = null;
                }
                else if (name == "search_friend" && (code = SearchUser(Text(request["session_id"]), Text(request["data"]?["friend_id"]), out found)) != Error_None)
                {
                    lock (Sessions) LastData[name] = request["data"].DeepClone();
                }
                else
                {
                    code = Error_None;
                    lock (Sessions) LastData[name] = request["data"] == null ? null : request["data"].DeepClone();
                    result = Fill(JsonNode.Parse(File.ReadAllText(file)), request["data"]);
                    if (found != null) result["other_user"] = new JsonArray(found);
                    Expand(result, Text(request["session_id"]), request["data"]);
                    if (name == "change_monster_flag") FlagMonsters(result, Text(request["session_id"]), request["data"]);
                    if (name == "tutorial") SeeTutorial(result, Text(request["session_id"]), request["data"]);
                    if (name == "get_ranking") Rank(result, Text(request["session_id"]), request["data"]);
                    if (name == "get_monster_library") Library(result, request["data"]);
                    if (name == "end_trade") Trade(result, Text(request["session_id"]));
                    if (name == "check_info_raid") result["ticket_num"] = RaidTickets - TicketsUsed(Text(request["session_id"]));
                    if (name == "login") LogIn(result, Text(request["data"]?["system_info"]?["device_unique_identifier"]));
                    KeepPlayer(result, Text(name == "login" ? result["session_id"] : request["session_id"]));
                }
            }

            JsonObject envelope = new JsonObject
            {
                ["app_version"] = appVersion,
                ["result_code"] = code,
                ["server_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            };
            if (result != null) envelope["result"] = result;

            byte[] answer = Crypt.Encrypt(envelope.ToJsonString(Output));
            context.Response.StatusCode = 200;
            context.Response.ContentType = "application/octet-stream";
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            Console.WriteLine("/" + name + " " + code);
        }

        // The form field `param`: Base64 of the AES-encrypted JSON body. Null when it does not decrypt or parse.
        static JsonObject ReadRequest(string form)
        {
            try
            {
                foreach (string pair in form.Split('&'))
                {
                    int equals = pair.IndexOf('=');
                    if (equals < 0 || Uri.UnescapeDataString(pair.Substring(0, equals)) != "param") continue;
                    // Base64 holds no spaces, so a '+' left unescaped is a '+'.
                    string param = Uri.UnescapeDataString(pair.Substring(equals + 1));
                    return JsonNode.Parse(Crypt.Decrypt(Convert.FromBase64String(param))) as JsonObject;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        static string Text(JsonNode node)
        {
            if (node == null) return null;
            string text;
            if (node is JsonValue && node.AsValue().TryGetValue(out text)) return text;
            return node.ToJsonString();
        }

        static bool KnownSession(string sessionId)
        {
            if (sessionId == null) return false;
            lock (Sessions) return Sessions.ContainsKey(sessionId);
        }

        // Hands out a session id of its own for the device; a device whose player was made gets that player back.
        static void LogIn(JsonNode result, string device)
        {
            JsonObject answer = result as JsonObject;
            string sessionId = answer == null ? null : Text(answer["session_id"]);
            if (sessionId == null) return;
            lock (Sessions)
            {
                sessionId += "-" + (++_logins);
                answer["session_id"] = sessionId;
                Sessions[sessionId] = device ?? string.Empty;
                JsonNode player;
                if (device == null || !Players.TryGetValue(device, out player)) return;
                answer["is_new_user"] = false;
                JsonObject tables = answer["tables"] as JsonObject;
                if (tables == null) answer["tables"] = tables = new JsonObject();
                tables["user"] = new JsonArray(player.DeepClone());
            }
        }

        // A campaign code is taken once from each device; false when the device has entered it before.
        static bool EnterCode(string sessionId, string campaignCode)
        {
            lock (Sessions)
            {
                string device;
                Sessions.TryGetValue(sessionId, out device);
                return CodesEntered.Add(device + "/" + campaignCode);
            }
        }

        // Keeps the user row an answer holds as the player of the session's device, and its rows of the kept tables
        // (the monsters, friends, friend requests, gifts, items, stages and raid bosses) as the device's (a deleted row takes the row away).
        static void KeepPlayer(JsonNode result, string sessionId)
        {
            JsonArray users = result?["tables"]?["user"] as JsonArray;
            if (sessionId == null) return;
            lock (Sessions)
            {
                string device;
                if (!Sessions.TryGetValue(sessionId, out device) || device.Length == 0) return;
                if (users != null && users.Count > 0) Players[device] = users[0].DeepClone();
                foreach (string table in KeptTables)
                {
                    JsonArray rows = result?["tables"]?[table] as JsonArray;
                    if (rows == null) continue;
                    Dictionary<string, JsonNode> kept = KeptRows(device, table);
                    foreach (JsonNode row in rows)
                    {
                        if (Text(row["deleted"]) == "1") kept.Remove(Text(row["id"]));
                        else kept[Text(row["id"])] = row.DeepClone();
                    }
                }
            }
        }

        // The device's kept rows of the table (an empty set at first).
        static Dictionary<string, JsonNode> KeptRows(string device, string table)
        {
            Dictionary<string, Dictionary<string, JsonNode>> tables;
            if (!Kept.TryGetValue(device, out tables)) Kept[device] = tables = new Dictionary<string, Dictionary<string, JsonNode>>();
            Dictionary<string, JsonNode> rows;
            if (!tables.TryGetValue(table, out rows)) tables[table] = rows = new Dictionary<string, JsonNode>();
            return rows;
        }

        // /start_mission: the stage's stamina (of the stage_progress rows answered to the device) is taken from the
        // player's; a player with less is refused. The player's row then goes with the answer.
        static int SpendStamina(string sessionId, JsonNode data)
        {
            lock (Sessions)
            {
                string device;
                JsonNode player;
                if (sessionId == null || !Sessions.TryGetValue(sessionId, out device) || !Players.TryGetValue(device, out player)) return Error_None;
                foreach (JsonNode stage in KeptRows(device, "stage_progress").Values)
                {
                    if (Text(stage["area_id"]) != Text(data?["area_id"]) || Text(stage["stage_id"]) != Text(data?["stage_id"])) continue;
                    double cost = (double)stage["stage_stamina"], stamina = (double)player["stamina"];
                    if (stamina < cost) return Error_Stamina_Not_Enough;
                    player["stamina"] = stamina - cost;
                    break;
                }
            }
            return Error_None;
        }

        // /continue_mission: a continue drink of the device's player (its kept item row) is taken, else a gem; a
        // player with neither is refused.
        static int SpendContinue(string sessionId)
        {
            lock (Sessions)
            {
                string device;
                JsonNode player;
                if (sessionId == null || !Sessions.TryGetValue(sessionId, out device) || !Players.TryGetValue(device, out player)) return Error_None;
                foreach (JsonNode item in KeptRows(device, "item").Values)
                {
                    if (Text(item["item_id"]) != ContinueDrink || (double)item["count"] < 1) continue;
                    item["count"] = (double)item["count"] - 1;
                    return Error_None;
                }
                if ((double)player["gem"] < 1) return Error_Gem_Not_Enough;
                player["gem"] = (double)player["gem"] - 1;
            }
            return Error_None;
        }

        // /summon_raid: a raid ticket of the device's is spent; a device with none left is refused.
        static int SpendRaidTicket(string sessionId)
        {
            lock (Sessions)
            {
                string device;
                if (sessionId == null || !Sessions.TryGetValue(sessionId, out device)) return Error_None;
                int used = TicketsUsed(sessionId);
                if (used >= RaidTickets) return Error_Raid_Ticket_Not_Enough;
                RaidTicketsUsed[device] = used + 1;
            }
            return Error_None;
        }

        static int TicketsUsed(string sessionId)
        {
            lock (Sessions)
            {
                string device;
                int used;
                return sessionId != null && Sessions.TryGetValue(sessionId, out device) && RaidTicketsUsed.TryGetValue(device, out used) ? used : 0;
            }
        }

        // /search_friend: the player of that friend code among those the server knows (the devices' players and the
        // friends and requests it answered); the device's own code, or a code nobody has, is refused.
        static int SearchUser(string sessionId, string friendCode, out JsonNode found)
        {
            found = null;
            lock (Sessions)
            {
                string device;
                JsonNode own;
                Sessions.TryGetValue(sessionId, out device);
                if (device != null && Players.TryGetValue(device, out own) && Text(own["friend_code"]) == friendCode) return Error_He_Has_Been_Selected;
                foreach (JsonNode player in Players.Values) if (Text(player["friend_code"]) == friendCode) found = player;
                foreach (var tables in Kept.Values)
                {
                    foreach (string table in new[] { "friend", "user_request_friend" })
                    {
                        Dictionary<string, JsonNode> rows;
                        if (!tables.TryGetValue(table, out rows)) continue;
                        foreach (JsonNode row in rows.Values) if (found == null && Text(row["friend_code"]) == friendCode) found = row;
                    }
                }
            }
            if (found == null) return Error_User_Not_Exist;
            found = found.DeepClone();
            return Error_None;
        }

        // A list's element {"$rows": "<table>", ...} stands for the device's kept rows of the table, with "$ids":
        // "<field>" only those whose ids the client sent in that field (a list of ids or one id), and
        // {"$player": true, ...} for the device's player (its user row): each row with the element's other keys set
        // ("deleted": 1 for monsters used up or sold), a key "+<name>" adding its number to the row's (a spending
        // adds less than nothing).
        static void Expand(JsonNode node, string sessionId, JsonNode data)
        {
            if (node is JsonObject obj)
            {
                foreach (string key in new List<string>(Keys(obj))) Expand(obj[key], sessionId, data);
                return;
            }
            JsonArray array = node as JsonArray;
            if (array == null) return;
            for (int i = 0; i < array.Count; i++)
            {
                JsonObject element = array[i] as JsonObject;
                if (element == null || (element["$rows"] == null && element["$player"] == null)) { Expand(array[i], sessionId, data); continue; }
                var rows = new List<JsonNode>();
                lock (Sessions)
                {
                    string device;
                    if (sessionId != null && Sessions.TryGetValue(sessionId, out device))
                    {
                        foreach (JsonNode row in Named(element, device, data))
                        {
                            JsonObject copy = (JsonObject)row.DeepClone();
                            foreach (string key in Keys(element))
                            {
                                if (key.StartsWith("$")) continue;
                                if (key.StartsWith("+")) copy[key.Substring(1)] = (double)copy[key.Substring(1)] + (double)element[key];
                                else copy[key] = element[key].DeepClone();
                            }
                            rows.Add(copy);
                        }
                    }
                }
                array.RemoveAt(i);
                foreach (JsonNode row in rows) array.Insert(i++, row);
                i--;
            }
        }

        // The rows an element names: the device's player, or its kept rows of a table (of the ids sent in a field).
        static IEnumerable<JsonNode> Named(JsonObject element, string device, JsonNode data)
        {
            JsonNode player, named;
            if (element["$player"] != null)
            {
                if (Players.TryGetValue(device, out player)) yield return player;
                yield break;
            }
            Dictionary<string, JsonNode> rows = KeptRows(device, Text(element["$rows"]));
            if (element["$ids"] == null)
            {
                foreach (JsonNode row in rows.Values) yield return row;
                yield break;
            }
            if (!TryField(data, Text(element["$ids"]), out named) || named == null) yield break;
            foreach (JsonNode id in named is JsonArray list ? list : new JsonArray(named.DeepClone()))
            {
                JsonNode row;
                if (rows.TryGetValue(Text(id), out row)) yield return row;
            }
        }

        // /change_monster_flag: the named monsters of the device's player, locked (flag 1) or unlocked (flag 2),
        // answered in the user_monster table.
        static void FlagMonsters(JsonNode result, string sessionId, JsonNode data)
        {
            JsonArray ids = data?["monster_ids"] as JsonArray;
            long flag = data?["flag"] == null ? 0 : data["flag"].GetValue<long>();
            JsonArray rows = new JsonArray();
            lock (Sessions)
            {
                string device;
                if (ids == null || sessionId == null || !Sessions.TryGetValue(sessionId, out device)) return;
                Dictionary<string, JsonNode> monsters = KeptRows(device, "user_monster");
                foreach (JsonNode id in ids)
                {
                    JsonNode row;
                    if (!monsters.TryGetValue(Text(id), out row)) continue;
                    if (flag == 1 || flag == 2) row["locked"] = flag == 1;
                    rows.Add(row.DeepClone());
                }
            }
            JsonObject tables = result["tables"] as JsonObject;
            if (tables == null) result["tables"] = tables = new JsonObject();
            tables["user_monster"] = rows;
        }

        // /tutorial: a step of 100 or more is a special tutorial seen (its tutorial_flag set), the progress kept; a
        // smaller one is the tutorial's progress.
        static void SeeTutorial(JsonNode result, string sessionId, JsonNode data)
        {
            JsonObject user = result?["tables"]?["user"]?[0] as JsonObject;
            string step = Text(data?["tutorial_step"]);
            long number;
            if (user == null || !long.TryParse(step, out number) || number < 100) return;
            lock (Sessions)
            {
                string device;
                JsonNode player;
                if (sessionId == null || !Sessions.TryGetValue(sessionId, out device) || !Players.TryGetValue(device, out player)) return;
                if (player["tutorial_progress"] == null) user.Remove("tutorial_progress"); // (none yet: the start)
                else user["tutorial_progress"] = player["tutorial_progress"].DeepClone();
            }
            if (user["tutorial_flag"] is JsonObject flags) flags[step] = 1;
        }

        // /end_trade: the monster the device offered on /start_trade leaves its monsters (answered deleted) as the
        // partner's monster of the answer joins them.
        static void Trade(JsonNode result, string sessionId)
        {
            JsonArray monsters = result?["tables"]?["user_monster"] as JsonArray;
            lock (Sessions)
            {
                string device;
                JsonNode offered, started;
                if (monsters == null || sessionId == null || !Sessions.TryGetValue(sessionId, out device)) return;
                if (!LastData.TryGetValue("start_trade", out started) || started == null) return;
                if (!KeptRows(device, "user_monster").TryGetValue(Text(started["user_monster_id"]), out offered)) return;
                JsonNode gone = offered.DeepClone();
                gone["deleted"] = 1;
                monsters.Add(gone);
            }
        }

        // /get_ranking: the rankers in their order (the device's player among them), only the player's friends and the
        // player when the friends' ranking is asked for (search_type 1); each ranked by its place, the player's place
        // the answer's my_index.
        static void Rank(JsonNode result, string sessionId, JsonNode data)
        {
            JsonArray ranking = result?["ranking"] as JsonArray;
            if (ranking == null) return;
            string me = null;
            lock (Sessions)
            {
                string device;
                JsonNode player;
                if (sessionId != null && Sessions.TryGetValue(sessionId, out device) && Players.TryGetValue(device, out player)) me = Text(player["user_id"]);
            }
            bool friends = Text(data?["search_type"]) == "1";
            var ranked = new JsonArray();
            foreach (JsonNode ranker in ranking)
            {
                bool mine = Text(ranker["user_id"]) == me;
                if (friends && !mine && Text(ranker["is_friend"]) != "true") continue;
                JsonNode row = ranker.DeepClone();
                ranked.Add(row);
                row["rank"] = ranked.Count;
                if (mine) result["my_index"] = ranked.Count;
            }
            result["ranking"] = ranked;
            result["ranking_count"] = ranked.Count;
        }

        // /get_monster_library: the library's entries from the index asked, as many as asked.
        static void Library(JsonNode result, JsonNode data)
        {
            JsonArray entries = result?["library_monster"] as JsonArray;
            if (entries == null || data?["index"] == null || data["count"] == null) return;
            long index = (long)data["index"], count = (long)data["count"];
            var asked = new JsonArray();
            foreach (JsonNode entry in entries)
            {
                long at = (long)entry["library_index"];
                if (at >= index && at < index + count) asked.Add(entry.DeepClone());
            }
            result["library_monster"] = asked;
        }

        // Replaces each string "$data.<field>" by the request's data field of that name (a dotted name goes
        // into nested objects), keeping its JSON type. A field the request did not send leaves the string as it is.
        static JsonNode Fill(JsonNode node, JsonNode data)
        {
            JsonObject obj = node as JsonObject;
            if (obj != null)
            {
                foreach (string key in new List<string>(Keys(obj)))
                {
                    JsonNode child = obj[key];
                    JsonNode filled = Fill(child, data);
                    if (!ReferenceEquals(filled, child)) obj[key] = filled;
                }
                return obj;
            }
            JsonArray array = node as JsonArray;
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    JsonNode child = array[i];
                    JsonNode filled = Fill(child, data);
                    if (!ReferenceEquals(filled, child)) array[i] = filled;
                }
                return array;
            }
            string text;
            if (node is JsonValue && node.AsValue().TryGetValue(out text))
            {
                Match match = DataField.Match(text);
                JsonNode value;
                if (match.Success && TryField(data, match.Groups[1].Value, out value))
                {
                    return value == null ? null : value.DeepClone();
                }
            }
            return node;
        }

        static IEnumerable<string> Keys(JsonObject obj)
        {
            foreach (KeyValuePair<string, JsonNode> pair in obj) yield return pair.Key;
        }

        static bool TryField(JsonNode data, string field, out JsonNode value)
        {
            value = data;
            foreach (string part in field.Split('.'))
            {
                JsonObject obj = value as JsonObject;
                if (obj == null || !obj.TryGetPropertyValue(part, out value)) return false;
            }
            return true;
        }
    }
}
