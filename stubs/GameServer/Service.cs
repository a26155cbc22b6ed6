// Stand-in of the game's web service: the actions, with the players kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	/// <summary>Answers every action the game sends; every answer is {"status":"success","data":...} or
	/// {"status":"error","error":{"type":...,"infos":{"errors":[...]}}}.</summary>
	public class Service
	{
		const string Key = "YOUR_WEBSERVICE_KEY";
		const int StartBillz = 500;
		const int ShareReward = 100;
		const int TopCount = 10;
		const int Around = 2;

		// Boost id (AI_Buyable.sId) -> price in billz.
		static readonly Dictionary<string, int> BoostPrices = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Aimant", 100 }, { "SlowMotion", 150 }, { "LifeX3", 250 }, { "BillzX2", 200 }, { "NoNosX2", 200 }
		};

		// Packs of billz sold through the store: product id, displayed price, billz.
		static readonly string[,] Packs =
		{
			{ "billz_pack_1", "0,89 €", "1000" }, { "billz_pack_2", "1,79 €", "2500" }, { "billz_pack_3", "3,59 €", "6000" },
			{ "billz_pack_4", "7,99 €", "15000" }, { "billz_pack_5", "15,99 €", "40000" }
		};

		class Run
		{
			public int iBillz, iDistance, iNonos, iScore, iBoosts;
		}

		class Achievement
		{
			public string sId, sName, sDescription;
			public int iReward;
			public Func<Player, Run, bool> unlocked;
		}

		static readonly Achievement[] Achievements =
		{
			new Achievement { sId = "first_run", sName = "First run", sDescription = "Finish a run", iReward = 10, unlocked = (p, r) => true },
			new Achievement { sId = "score_5000", sName = "Scorer", sDescription = "Score 5000 in a run", iReward = 50, unlocked = (p, r) => r.iScore >= 5000 },
			new Achievement { sId = "distance_1000", sName = "Runner", sDescription = "Run 1000 m in a run", iReward = 50, unlocked = (p, r) => r.iDistance >= 1000 },
			new Achievement { sId = "billz_100", sName = "Collector", sDescription = "Take 100 billz in a run", iReward = 50, unlocked = (p, r) => r.iBillz >= 100 },
			new Achievement { sId = "nonos_20", sName = "Good dog", sDescription = "Take 20 nonos in a run", iReward = 30, unlocked = (p, r) => r.iNonos >= 20 },
			new Achievement { sId = "boost_used", sName = "Boosted", sDescription = "Use a boost in a run", iReward = 20, unlocked = (p, r) => r.iBoosts > 0 },
			new Achievement { sId = "runs_10", sName = "Regular", sDescription = "Finish 10 runs", iReward = 100, unlocked = (p, r) => p.lRuns.Count >= 10 }
		};

		class Player
		{
			public string sId, sName, sEmail, sPassword;
			public int iBillz = StartBillz, iNonos;
			public bool bShared;
			public List<Run> lRuns = new List<Run>();
			public List<string> lAchievements = new List<string>();
			public List<string> lBoosts = new List<string>();
			public int Best(string type)
			{
				int best = 0;
				foreach (Run r in lRuns)
				{
					best = Math.Max(best, type == "distance" ? r.iDistance : type == "billz" ? r.iBillz : r.iScore);
				}
				return best;
			}
		}

		readonly object sync = new object();
		readonly List<Player> players = new List<Player>();
		readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
		readonly Dictionary<string, Player> plays = new Dictionary<string, Player>();
		int iNextPlayer = 1, iNextPlay = 1;

		/// <summary>JSON answer of an action; status is the HTTP status (404 for an unknown action).</summary>
		public string Answer(string action, string body, string key, string session, out int status)
		{
			status = 200;
			JsonData req;
			try
			{
				req = string.IsNullOrWhiteSpace(body) ? new JsonData() : JsonMapper.ToObject(body);
			}
			catch (Exception)
			{
				return Error("BadRequestError", "body").ToJson();
			}
			lock (sync)
			{
				if (key != Key)
				{
					return Error("SecurityError", "key").ToJson();
				}
				Player me = null;
				if (session != null)
				{
					sessions.TryGetValue(session, out me);
				}
				switch (action)
				{
					case "SignInAction": return SignIn(req).ToJson();
					case "AltSignInAction": return AltSignIn(req).ToJson();
					case "SignUpAction": return SignUp(req).ToJson();
					case "GetStateServerAction": return Success(Obj("state", "up")).ToJson();
					case "HighscoreHsAction": return Highscores(me, Str(req, "type")).ToJson();
				}
				if (me == null && IsKnown(action))
				{
					return Error("SecurityError", "session").ToJson();
				}
				switch (action)
				{
					case "GetBillzAction": return Success(Obj("billz", me.iBillz)).ToJson();
					case "StartGameAction": return StartGame(me).ToJson();
					case "EndGameAction": return EndGame(me, req).ToJson();
					case "BuyBoostAction": return BuyBoost(me, Str(req, "item")).ToJson();
					case "RemoveBoostAction": return RemoveBoost(me, Str(req, "item")).ToJson();
					case "HasAlreadyShareAction": return Share(me).ToJson();
					case "HighscoreByScoreAction": return Highscores(me, "score").ToJson();
					case "HighscoreByDistanceAction": return Highscores(me, "distance").ToJson();
					case "HighscoreByBillzAction": return Highscores(me, "billz").ToJson();
				}
				status = 404;
				return Error("UnknownActionError", "action").ToJson();
			}
		}

		static bool IsKnown(string action)
		{
			return new[] { "GetBillzAction", "StartGameAction", "EndGameAction", "BuyBoostAction", "RemoveBoostAction",
				"HasAlreadyShareAction", "HighscoreByScoreAction", "HighscoreByDistanceAction", "HighscoreByBillzAction" }.Contains(action);
		}

		#region Sign in / sign up

		JsonData SignIn(JsonData req)
		{
			string login = Str(req, "login").Trim();
			Player p = players.FirstOrDefault(x => login.Length > 0 &&
				(x.sName.Equals(login, StringComparison.OrdinalIgnoreCase) || x.sEmail.Equals(login, StringComparison.OrdinalIgnoreCase)));
			if (p == null)
			{
				return Error("UserNotExistsError", "login");
			}
			if (p.sPassword != Str(req, "password"))
			{
				return Error("UserBadPasswordError", "password");
			}
			return LoggedIn(p);
		}

		JsonData AltSignIn(JsonData req)
		{
			string id = Str(req, "id");
			Player p = players.FirstOrDefault(x => x.sId == id);
			return p == null ? Error("UserNotExistsError", "id") : LoggedIn(p);
		}

		JsonData LoggedIn(Player p)
		{
			string token = Guid.NewGuid().ToString("N");
			sessions[token] = p;
			JsonData gameAchievements = Arr();
			foreach (Achievement a in Achievements)
			{
				gameAchievements.Add(AchievementJson(a));
			}
			JsonData packs = Arr();
			for (int i = 0; i < Packs.GetLength(0); i++)
			{
				packs.Add(Obj("id", Packs[i, 0], "prix", Packs[i, 1], "nb", int.Parse(Packs[i, 2])));
			}
			JsonData userAchievements = Arr();
			foreach (string id in p.lAchievements)
			{
				userAchievements.Add(id);
			}
			JsonData user = Obj("_id", p.sId, "name", p.sName, "email", p.sEmail, "bills", p.iBillz, "nonos", p.iNonos,
				"max_score", p.Best("score"), "pack", packs, "user_achievements", userAchievements);
			return Success(Obj("token", token, "game_achievements", gameAchievements, "user_data", user));
		}

		JsonData SignUp(JsonData req)
		{
			string name = Str(req, "name").Trim(), email = Str(req, "email").Trim();
			string password = Str(req, "password"), civ = Str(req, "civ");
			List<string> errors = new List<string>();
			if (name.Length < 3 || players.Any(x => x.sName.Equals(name, StringComparison.OrdinalIgnoreCase)))
			{
				errors.Add("name");
			}
			int at = email.IndexOf('@');
			if (at < 1 || email.IndexOf('.', at) < 0 || players.Any(x => x.sEmail.Equals(email, StringComparison.OrdinalIgnoreCase)))
			{
				errors.Add("email");
			}
			if (password.Length < 6)
			{
				errors.Add("password");
			}
			else if (password != Str(req, "password_confirmation"))
			{
				errors.Add("password_confirmation");
			}
			int year, month, day;
			if (!int.TryParse(Str(req, "date_of_birth(1i)"), out year) || !int.TryParse(Str(req, "date_of_birth(2i)"), out month) ||
				!int.TryParse(Str(req, "date_of_birth(3i)"), out day) || year < 1900 || month < 1 || month > 12 ||
				day < 1 || day > DateTime.DaysInMonth(year, month) || new DateTime(year, month, day) > DateTime.Today)
			{
				errors.Add("date_of_birth");
			}
			if (civ != "boy" && civ != "girl")
			{
				errors.Add("civ");
			}
			// A sponsor, when given, is the name of a player already signed up.
			string sponsor = Str(req, "sponsor").Trim();
			if (sponsor.Length > 0 && !players.Any(x => x.sName.Equals(sponsor, StringComparison.OrdinalIgnoreCase)))
			{
				errors.Add("sponsor");
			}
			if (errors.Count > 0)
			{
				return Error("ValidationError", errors.ToArray());
			}
			Player p = new Player { sId = (iNextPlayer++).ToString(), sName = name, sEmail = email, sPassword = password };
			players.Add(p);
			return Success(Obj("_id", p.sId, "name", p.sName, "bills", p.iBillz));
		}

		#endregion

		#region Plays

		JsonData StartGame(Player me)
		{
			string playId = (iNextPlay++).ToString();
			plays[playId] = me;
			me.lBoosts.Clear();
			return Success(Obj("play_id", playId, "billz", me.iBillz));
		}

		JsonData EndGame(Player me, JsonData req)
		{
			Player owner;
			if (!plays.TryGetValue(Str(req, "play_id"), out owner) || owner != me)
			{
				return Error("PlayNotFoundError", "play_id");
			}
			Run run = new Run();
			List<string> bad = new List<string>();
			run.iBillz = Int(req, "_iNbCoins", bad);
			run.iDistance = Int(req, "_iTotalDistance", bad);
			run.iNonos = Int(req, "_iNbNonos", bad);
			run.iScore = Int(req, "_iScore", bad);
			run.iBoosts = Int(req, "_iNbUsedBoost", bad);
			if (bad.Count > 0)
			{
				return Error("ValidationError", bad.ToArray());
			}
			me.lRuns.Add(run);
			me.iBillz += run.iBillz;
			me.iNonos += run.iNonos;
			JsonData unlocked = Arr();
			foreach (Achievement a in Achievements)
			{
				if (!me.lAchievements.Contains(a.sId) && a.unlocked(me, run))
				{
					me.lAchievements.Add(a.sId);
					me.iBillz += a.iReward;
					unlocked.Add(AchievementJson(a));
				}
			}
			JsonData answer = Success(Obj("billz", me.iBillz, "nonos", me.iNonos, "max_score", me.Best("score"),
				"pos_score", Rank(me, "score"), "pos_distance", Rank(me, "distance"), "pos_billz", Rank(me, "billz")));
			answer["achievements"] = unlocked;
			return answer;
		}

		static int Int(JsonData req, string key, List<string> bad)
		{
			int value;
			if (!int.TryParse(Str(req, key), out value) || value < 0)
			{
				bad.Add(key);
			}
			return value;
		}

		#endregion

		#region Billz

		JsonData BuyBoost(Player me, string item)
		{
			int price;
			if (!BoostPrices.TryGetValue(item, out price))
			{
				return Error("UnknownItemError", "item");
			}
			if (me.lBoosts.Contains(item, StringComparer.OrdinalIgnoreCase) || me.lBoosts.Count >= 2)
			{
				return Error("BoostNotAvailableError", "item");
			}
			if (me.iBillz < price)
			{
				return Error("NotEnoughMoneyError", "billz");
			}
			me.iBillz -= price;
			me.lBoosts.Add(item);
			return Success(Obj("billz", me.iBillz, "item", item));
		}

		JsonData RemoveBoost(Player me, string item)
		{
			string bought = me.lBoosts.FirstOrDefault(x => x.Equals(item, StringComparison.OrdinalIgnoreCase));
			if (bought == null)
			{
				return Error("BoostNotBoughtError", "item");
			}
			me.lBoosts.Remove(bought);
			me.iBillz += BoostPrices[bought];
			return Success(Obj("billz", me.iBillz, "item", bought));
		}

		JsonData Share(Player me)
		{
			bool already = me.bShared;
			if (!already)
			{
				me.bShared = true;
				me.iBillz += ShareReward;
			}
			return Success(Obj("billz", me.iBillz, "already_shared", already));
		}

		#endregion

		#region High scores

		// Players with at least one run, best first (ties by name).
		List<Player> Ranking(string type)
		{
			return players.Where(x => x.lRuns.Count > 0).OrderByDescending(x => x.Best(type))
				.ThenBy(x => x.sName, StringComparer.OrdinalIgnoreCase).ToList();
		}

		int Rank(Player p, string type)
		{
			int best = p.Best(type);
			return 1 + players.Count(x => x.lRuns.Count > 0 && x.Best(type) > best);
		}

		JsonData Row(Player p, Player me, string type)
		{
			return Obj("pseudo", p.sName, "score", p.Best(type), "rank", Rank(p, type), "me", p == me);
		}

		JsonData Highscores(Player me, string type)
		{
			if (type != "distance" && type != "billz")
			{
				type = "score";
			}
			List<Player> ranking = Ranking(type);
			JsonData top = Arr(), others = Arr();
			for (int i = 0; i < ranking.Count && i < TopCount; i++)
			{
				top.Add(Row(ranking[i], me, type));
			}
			int index = me == null ? -1 : ranking.IndexOf(me);
			if (index >= TopCount)
			{
				for (int i = Math.Max(TopCount, index - Around); i < ranking.Count && i <= index + Around; i++)
				{
					others.Add(Row(ranking[i], me, type));
				}
			}
			return Success(Obj("type", type, "highscore", top, "highscore_others", others));
		}

		#endregion

		#region JSON

		static JsonData AchievementJson(Achievement a)
		{
			return Obj("_id", a.sId, "name", a.sName, "description", a.sDescription, "rewards", Obj("payable_games", a.iReward));
		}

		static string Str(JsonData req, string key)
		{
			return req.IsObject && ((IDictionary)req).Contains(key) && req[key] != null ? req[key].ToString() : string.Empty;
		}

		static JsonData Arr()
		{
			JsonData array = new JsonData();
			array.SetJsonType(JsonType.Array);
			return array;
		}

		static JsonData Obj(params object[] keysAndValues)
		{
			JsonData obj = new JsonData();
			obj.SetJsonType(JsonType.Object);
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
			{
				object value = keysAndValues[i + 1];
				obj[(string)keysAndValues[i]] = value is JsonData ? (JsonData)value : value is int ? new JsonData((int)value) :
					value is bool ? new JsonData((bool)value) : new JsonData((string)value);
			}
			return obj;
		}

		static JsonData Success(JsonData data)
		{
			JsonData answer = Obj("status", "success");
			answer["data"] = data;
			return answer;
		}

		static JsonData Error(string type, params string[] fields)
		{
			JsonData errors = Arr();
			foreach (string field in fields)
			{
				errors.Add(field);
			}
			return Obj("status", "error", "error", Obj("type", type, "infos", Obj("errors", errors)));
		}

		#endregion
	}
}
