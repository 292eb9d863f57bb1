using System;
using System.Collections.Generic;
using UnityEngine;
using SynoRel.concurrent;
using FennoBex;
using BelteRel.Utilities;
using BrainCloud;
using LitJson;

/// <summary>
/// The game's client of its backend. Every result comes back as a future completed on the main
/// thread (through MainThreadExecutor); a failure rejects with the server's error JSON as message.
/// </summary>
public class NetClient {
	private static NetClient _instance;
	public static NetClient instance {
		get {
			return _instance ?? (_instance = new NetClient());
		}
	}

	private GameServerStandIn server = new GameServerStandIn();

	/// <summary>
	/// The world board's first entry.
	/// </summary>
	public Future<Score> GetHighestScore () {
		return GetHighscorePageFromTo(0, 0).flatmap(json => {
			List<Score> scores = Score.JsonResult2Scores(json, Leaderboard.world);
			if (scores.Count == 0) {
				return Future.failure<Score>(ErrorJson(404, "no scores yet"));
			}
			return Future.success(scores[0]);
		});
	}

	/// <summary>
	/// Ranks from..to (0 is the best) of the world board:
	/// {"data":{"leaderboard":[{rank,name,score,pictureUrl}]}}.
	/// </summary>
	public Future<string> GetHighscorePageFromTo (int from, int to) {
		return Request((ok, fail) => server.GetLeaderboardPage(from, to, ok, fail));
	}

	/// <summary>
	/// The friends' board: {"data":{"social_leaderboard":[{playerName,score,pictureUrl}]}}.
	/// </summary>
	public Future<string> GetSocialHighscore () {
		return Request((ok, fail) => server.GetSocialLeaderboard(ok, fail));
	}

	/// <summary>
	/// Reads the skin catalogue into the name and price resolvers and loads each new skin's bundle
	/// and sprite atlas.
	/// </summary>
	public Future<bool> LoadSkins () {
		return Request((ok, fail) => server.GetSkinCatalogue(ok, fail)).flatmap(json => {
			try {
				JsonData skins = JsonMapper.ToObject(json)["data"]["skins"];
				Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
				for (int i = 0; i < skins.Count; i++) {
					JsonData skin = skins[i];
					string shortName = skin["shortName"].ToString();
					SkinNameResolver.instance.AddName(shortName, skin["name"].ToString());
					SkinPriceResolver.instance.AddProductId(shortName, skin["productId"].ToString());
					SkinPriceResolver.instance.AddRealPrice(shortName, Number(skin["cashPrice"]));
					SkinPriceResolver.instance.AddCatPrice(shortName, (int)Number(skin["tokenPrice"]));
					if (skin["bundle"] == null || SkinHolder.instance.skins.ContainsKey(shortName)) {
						continue;
					}
					AssetBundle bundle = AssetBundle.LoadFromFile(skin["bundle"].ToString());
					if (bundle == null) {
						Debug.LogWarning("No bundle for skin " + shortName);
						continue;
					}
					SkinHolder.instance.skins.Add(shortName, bundle);
					loaded.Add(shortName, bundle);
				}
				MySpriteAtlasHolder.instance.LoadSpriteDict(loaded);
				return Future.success(true);
			} catch (Exception e) {
				return Future.failure<bool>(ErrorJson(500, e.Message));
			}
		});
	}

	/// <summary>
	/// Short names of the skins the server lists under filter, "new" or "featured".
	/// </summary>
	public Future<List<string>> GetSkinNames (string filter) {
		return Request((ok, fail) => server.GetSkinNames(filter, ok, fail)).map(json => {
			JsonData skins = JsonMapper.ToObject(json)["data"]["skins"];
			List<string> names = new List<string>();
			for (int i = 0; i < skins.Count; i++) {
				names.Add(skins[i].ToString());
			}
			return names;
		});
	}

	/// <summary>
	/// Runs a server script (BCScriptNames) with JSON arguments; the answer is the server's JSON.
	/// </summary>
	public Future<string> RunScript (string scriptName, string jsonArgs) {
		return Request((ok, fail) => server.RunScript(scriptName, jsonArgs, ok, fail));
	}

	private Future<string> Request (Procedure<EventCallback, FailureCallback> send) {
		Promise<string> p = new Promise<string>();
		send(json => MainThreadExecutor.instance.submit(() => p.resolve(json)),
			(status, reasonCode, jsonError, cbObject) => MainThreadExecutor.instance.submit(() => p.reject(jsonError)));
		return p.future;
	}

	private static float Number (JsonData d) {
		if (d.IsDouble) return (float)(double)d;
		if (d.IsLong) return (long)d;
		return (int)d;
	}

	private static string ErrorJson (int status, string message) {
		JsonData error = new JsonData();
		error["status"] = status;
		error["reason_code"] = 0;
		error["status_message"] = message;
		return error.ToJson();
	}
}
