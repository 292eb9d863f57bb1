// Stand-in for the game's backend service (brainCloud): leaderboards, skin catalogue and purchase scripts from a JSON data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace BrainCloud
{
    /// <summary>
    /// Serves from the JSON file named by env var GAME_SERVER_DATA:
    /// {"players":[{"name","score","pictureUrl","friend"}],
    ///  "skins":[{"shortName","name","tokenPrice","cashPrice","productId","isNew","isFeatured","bundle"}]}
    /// ("bundle": an AssetBundle file, relative to the data file). Every request answers at once through
    /// its callbacks; a failure gives error JSON {"status","reason_code","status_message"}.
    /// </summary>
    public class GameServerStandIn
    {
        public const string DataFileVariable = "GAME_SERVER_DATA";

        /// <summary>Billing: purchases are refused as unpaid unless a test sets this.</summary>
        public static bool grantPurchases;

        public void GetLeaderboardPage(int from, int to, EventCallback success, FailureCallback failure)
        {
            Serve(success, failure, data =>
            {
                if (from < 0 || to < from) throw new ServerError(400, 40001, "bad page range " + from + ".." + to);
                var rows = new JsonArray();
                var ranked = Ranked(data, false);
                for (int i = from; i <= to && i < ranked.Count; i++)
                    rows.Add(new JsonObject { ["rank"] = i + 1, ["name"] = Str(ranked[i], "name"),
                        ["score"] = Int(ranked[i], "score"), ["pictureUrl"] = Str(ranked[i], "pictureUrl") });
                return new JsonObject { ["leaderboardId"] = "leaderboard", ["leaderboard"] = rows };
            });
        }

        public void GetSocialLeaderboard(EventCallback success, FailureCallback failure)
        {
            Serve(success, failure, data => new JsonObject
            {
                ["social_leaderboard"] = new JsonArray(Ranked(data, true).Select(p => (JsonNode)new JsonObject
                {
                    ["playerName"] = Str(p, "name"), ["score"] = Int(p, "score"), ["pictureUrl"] = Str(p, "pictureUrl")
                }).ToArray())
            });
        }

        /// <summary>The catalogue; each skin's "bundle" comes back as a full path.</summary>
        public void GetSkinCatalogue(EventCallback success, FailureCallback failure)
        {
            Serve(success, failure, data => new JsonObject
            {
                ["skins"] = new JsonArray(Skins(data).Select(s => (JsonNode)new JsonObject
                {
                    ["shortName"] = Str(s, "shortName"), ["name"] = Str(s, "name"),
                    ["tokenPrice"] = Int(s, "tokenPrice"), ["cashPrice"] = Num(s, "cashPrice"),
                    ["productId"] = Str(s, "productId"), ["isNew"] = Bool(s, "isNew"), ["isFeatured"] = Bool(s, "isFeatured"),
                    ["bundle"] = Str(s, "bundle") == null ? null
                        : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(DataPath()), Str(s, "bundle")))
                }).ToArray())
            });
        }

        /// <summary>Short names of the skins flagged "new" or "featured".</summary>
        public void GetSkinNames(string filter, EventCallback success, FailureCallback failure)
        {
            Serve(success, failure, data =>
            {
                string flag = filter == "new" ? "isNew" : filter == "featured" ? "isFeatured" : null;
                if (flag == null) throw new ServerError(400, 40002, "unknown skin filter: " + filter);
                return new JsonObject
                {
                    ["skins"] = new JsonArray(Skins(data).Where(s => Bool(s, flag)).Select(s => (JsonNode)Str(s, "shortName")).ToArray())
                };
            });
        }

        /// <summary>
        /// Scripts: PurchaseSkinWithToken {"skinName"} answers {"response":{"skinName","tokenPrice"}};
        /// CustomConfirmGooglePurchase / CustomConfirmItunesPurchase {"productId", ...} answer
        /// {"response":{"isOK","productId","skinName"}}.
        /// </summary>
        public void RunScript(string scriptName, string jsonArgs, EventCallback success, FailureCallback failure)
        {
            Serve(success, failure, data =>
            {
                JsonObject args;
                try { args = JsonNode.Parse(jsonArgs ?? "{}") as JsonObject; }
                catch (Exception) { args = null; }
                if (args == null) throw new ServerError(400, 40003, "script arguments are not a JSON object");
                var response = new JsonObject();
                switch (scriptName)
                {
                    case "PurchaseSkinWithToken":
                        JsonObject skin = FindSkin(data, "shortName", Str(args, "skinName"));
                        if (!grantPurchases) throw new ServerError(402, 40201, "unpaid: " + Str(skin, "shortName"));
                        response["skinName"] = Str(skin, "shortName");
                        response["tokenPrice"] = Int(skin, "tokenPrice");
                        break;
                    case "CustomConfirmGooglePurchase":
                    case "CustomConfirmItunesPurchase":
                        JsonObject product = FindSkin(data, "productId", Str(args, "productId"));
                        response["isOK"] = grantPurchases;
                        response["productId"] = Str(product, "productId");
                        response["skinName"] = Str(product, "shortName");
                        break;
                    default:
                        throw new ServerError(400, 40004, "unknown script: " + scriptName);
                }
                return new JsonObject { ["response"] = response };
            });
        }

        class ServerError : Exception
        {
            public int status, reasonCode;
            public ServerError(int status, int reasonCode, string message) : base(message)
            {
                this.status = status;
                this.reasonCode = reasonCode;
            }
        }

        static void Serve(EventCallback success, FailureCallback failure, Func<JsonObject, JsonObject> answer)
        {
            string reply;
            try
            {
                // The data file is read again for every request and nothing here writes it, so
                // unlike the live backend, no call changes what later calls return.
                reply = new JsonObject { ["status"] = 200, ["data"] = answer(Load()) }.ToJsonString();
            }
            catch (Exception ex)
            {
                ServerError e = ex as ServerError ?? new ServerError(500, 90003, "server error: " + ex.Message);
                string error = new JsonObject { ["status"] = e.status, ["reason_code"] = e.reasonCode, ["status_message"] = e.Message }.ToJsonString();
                // The last argument, where brainCloud passes back the callback object given with
                // the request, is always null here.
                if (failure != null) failure(e.status, e.reasonCode, error, null);
                return;
            }
            if (success != null) success(reply);
        }

        static string DataPath()
        {
            return Environment.GetEnvironmentVariable(DataFileVariable);
        }

        static JsonObject Load()
        {
            string path = DataPath();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new ServerError(503, 90001, "server unavailable (no data file)");
            try { return (JsonObject)JsonNode.Parse(File.ReadAllText(path)); }
            catch (Exception e) { throw new ServerError(500, 90002, "server data unreadable: " + e.Message); }
        }

        static List<JsonObject> Ranked(JsonObject data, bool friendsOnly)
        {
            return Items(data, "players").Where(p => !friendsOnly || Bool(p, "friend"))
                .OrderByDescending(p => Int(p, "score")).ToList();
        }

        static IEnumerable<JsonObject> Skins(JsonObject data)
        {
            return Items(data, "skins");
        }

        static JsonObject FindSkin(JsonObject data, string key, string value)
        {
            JsonObject skin = Skins(data).FirstOrDefault(s => value != null && Str(s, key) == value);
            if (skin == null) throw new ServerError(400, 40005, "unknown " + key + ": " + value);
            return skin;
        }

        static IEnumerable<JsonObject> Items(JsonObject data, string key)
        {
            JsonArray items = data[key] as JsonArray;
            return items == null ? Enumerable.Empty<JsonObject>() : items.OfType<JsonObject>();
        }

        static string Str(JsonObject o, string key)
        {
            JsonNode n = o[key];
            return n == null ? null : n.ToString();
        }

        static int Int(JsonObject o, string key)
        {
            JsonNode n = o[key];
            return n == null ? 0 : (int)n.GetValue<double>();
        }

        static double Num(JsonObject o, string key)
        {
            JsonNode n = o[key];
            return n == null ? 0 : n.GetValue<double>();
        }

        static bool Bool(JsonObject o, string key)
        {
            JsonNode n = o[key];
            return n != null && n.GetValue<bool>();
        }
    }
}
