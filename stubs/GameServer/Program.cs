// Stand-in for the game's server: a small console program on 127.0.0.1 that answers every path a
// NetworkData.URL_* names with a JSON object (STATUS 0 and the keys the client reads), built from the
// reply table replies.json beside it (path name -> the rest of its reply), and serves the files the
// client downloads from files/.
//  - The address comes from the GAME_SERVER setting (default http://127.0.0.1:8250/), the same one
//    NetworkData.SERVER_DOMAIN reads; its path, if any, prefixes every path below. GAME_SERVER_REPLIES
//    names another reply table (an account at another level, say).
//  - In the table, a string "$field" stands for the request's value of that field (a number when it
//    is one; the key is left out when the request lacks it), "$field[]" for all its values as a list,
//    and "#new" for a new number (the inven_seq / my_fish_seq of a thing the reply makes). An entry
//    "<path> <store_seq>" answers that path for that store item (a draw of several cards, say).
//  - It keeps the accounts that create_user makes in memory: check_user answers
//    ERROR_CODE.CODE_UNKNOWN_ERROR for an id it doesn't know, else the check_user entry with that
//    account's seq, token and the user_info fields that update_user / update_tutorial_m stored. A
//    check_user with a guest id and a Google id links the Google id to the guest's account.
//    delete_user_m marks the account deleted: check_user answers CODE_DELETED_USER for it, and
//    restores it when the request says not_delete 1.
//  - lock_item / lock_battlefish turn the lock of that item / fish over and answer its new lock_yn.
//  - Each account keeps its money (coin, emerald, cash, hook), exp and level (with the stats, maximum
//    hooks and skill points a level-up raises), its items, pieces and
//    fishery (fish, buffs, level), seeded from the table's check_user, get_aquariuminfo and
//    get_farminfo_m, and the replies that hand over, take or change them answer from it: a cast (the
//    stage's hooks, three times as many in triple mode, whose casts view_map_m's x3_cnt counts; a
//    retry's rubies too), a catch (the coin and exp of the fish start_fishing handed out, the next
//    level once the exp reaches total_exp, with level_info's row for it; a new item; nothing for
//    a lost fish), a mail (its money or a new item), a store item (its price taken, its amount or a
//    new item handed over), a power-up (the item's level raised by enchant_cnt), an item's evolution
//    (its next item, the item list's changeItemSeq, at rarity 5; else its next rarity), a sale (the
//    item list's sell price, the fish's coin), a slot extension (check_user's exten_list price), a buff
//    upgrade, a fishery upgrade (aquarium_exten.txt's price, while the table prices the level reached;
//    else 601), a tank extension (its aquarium_info coin), a battle fish's growth (by enchant_cnt, up
//    to 5), evolution (a rarity), transcend (a tier) or compose, a fish ball attack (one of
//    get_fba_info_m's tickets, or a ruby) and its end (a lost battle keeps the rank points and robs
//    nothing; a won one hands over the chests it robbed). Each takes the price the client shows, 301
//    when the money doesn't cover it; an item's reply carries the item list's name, tier, rarity and
//    sell price. check_user and get_aquariuminfo at the next log-in carry the account's state, locks
//    included.
//  - It pays and keeps the rewards: attendance (the day's row of the game's TextData/attendance.txt;
//    the next day kept), a mission's or a stage's (its
//    quest_list / stage_list entry, then answered with reward_yn 1) and a tournament round's (the
//    coin of the fish set_league_join_m handed out).
//  - It keeps the account's mail (view_post's post_list): a taken mail goes (819 when it is asked
//    again); the rewards whose popups say so arrive there as new mail (a fish book's or fish
//    theme's entry of view_fish_book_m, the friend reward's "post" of its entry). It keeps the
//    friends and the requests to it (an accepted request's user joins the friends, a removed
//    friend goes), which items are worn (one of a kind), the nickname a store ticket changed, and
//    the defence line-up (up to FishInfo.EQUIP_FISH_MAX_COUNT fish; a fish set on a full line-up
//    takes the first's place; a defender's number, fba_fish_seq, is its place; the CEO fish).
//  - data/<appSeq>/<name>_<index>: the bundle folder files/bundles/<name>, zipped into the engine
//    stand-in's bundle format (one entry per file). legal?lang=..&type=..: files/legal/<type>.html.
//    Any other path: the file of that name under files/ (the notice images).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

static class GameServer
{
	// NetworkData.ERROR_CODE.CODE_UNKNOWN_ERROR: the check-user answer for an unknown id.
	const int CODE_UNKNOWN_ERROR = 202;
	// The check-user answer for a deleted account (LoginController.CheckUser's status 212).
	const int CODE_DELETED_USER = 212;

	class Account
	{
		public string UserSeq;
		public string Token;
		public JsonObject Info = new JsonObject();
		public bool Deleted;
		public readonly HashSet<string> Locked = new HashSet<string>();
		// Its items (check_user's equip_list), its fishery (get_aquariuminfo's aquarium_info with
		// the fish list), its production buffs (get_farminfo_m's buff_list) and fishery level, and
		// the fish start_fishing last handed out; its money is kept in Info.
		public JsonArray Items;
		public JsonObject Aquarium;
		public JsonArray Buffs;
		public int AquariumLevel = 1;
		public JsonNode Catch;
		// Its triple-mode casts and fish ball attack tickets used (counted from the table's x3_cnt and
		// get_fba_info_m ticket), and its pieces (check_user's piece_list) once a chest hands one over.
		public long TripleUses;
		public long TicketsUsed;
		public JsonArray Pieces;
		// Its mail (view_post's post_list), its friends (view_friend's friend_list) and the requests
		// to it (view_response_friend's response_friend), and the rewards it took ("quest <seq>",
		// "stage <seq>").
		public JsonArray Posts;
		public JsonArray Friends;
		public JsonArray Requests;
		public readonly HashSet<string> Claimed = new HashSet<string>();
	}

	static readonly string[] Money = { "coin", "emerald", "cash", "hook" };
	// What else of check_user's user_info the account keeps from the start: its slots, exp and level, the
	// stats, maximum hooks and skill points a level-up raises, and its attendance.
	static readonly string[] Kept = { "equip_tab", "exp", "level", "total_exp", "atk", "str", "dex", "max_hook", "skill_point", "attendance_day", "attendance_streak" };
	// The item list's money items (Coin, Emerald, Ruby, Hook) and the money each of them is.
	static readonly Dictionary<long, string> MoneyItems = new Dictionary<long, string> { [1001] = "coin", [1002] = "emerald", [1003] = "cash", [1004] = "hook" };
	// The store lists whose amount is money of a kind.
	static readonly Dictionary<string, string> MoneyLists = new Dictionary<string, string> { ["coin_list"] = "coin", ["hook_list"] = "hook", ["cash_list"] = "cash" };
	// Replies whose coin / emerald / cash / hook are the account's balances after the request.
	static readonly HashSet<string> Balances = new HashSet<string> { "cell_item", "broken_item", "enchant_item", "evolution_item", "ultimate_item", "receive_post", "receive_all_post", "sell_fish", "sell_battlefish", "growth_battlefish", "evolution_battlefish", "ultimate_battlefish", "mix_battlefish" };
	// NetworkData's answer for a purchase the account's money doesn't cover.
	const int CODE_NOT_ENOUGH = 301;
	// The equip slots an extension adds (the add-slot popup's UserInfo.ITEM_ADD_SLOT_UP_COUNT).
	const int EQUIP_SLOTS_PER_EXTENSION = 5;
	// The cast's answers for too few hooks (GameManager.StartFishing's 503; 842 in triple mode), the
	// attack's for no ticket left (NetworkData.NO_TICKET) and the fishery's at its top ("already at max").
	const int CODE_NOT_ENOUGH_HOOK = 503;
	const int CODE_NOT_ENOUGH_HOOK_X3 = 842;
	const int CODE_NO_TICKET = 840;
	const int CODE_MAX = 601;
	// The tank's sizes and the coin each size adds to its extension price (AquariumInfo.MAX_EXTEN,
	// EXTEN_PRICE_ADD); a battle fish's transcend price a level above 3 (ItemInfo.TRANSCEND_PRICE).
	const int TANK_MAX_SIZE = 40;
	const int TANK_PRICE_STEP = 50;
	const int TRANSCEND_PRICE = 50000;
	// The item list's keys that an item's reply carries as Item(JsonData) reads them.
	static readonly Dictionary<string, string> ItemKeys = new Dictionary<string, string> { ["itemName"] = "item_name", ["itemTier"] = "item_lv", ["sellCoinCost"] = "sell_coin", ["rarity"] = "rarity" };
	// NetworkData's answer for a mail that is no longer there (PostControllerNew.ReceivePost's 819).
	const int CODE_NO_ITEM = 819;
	// The fish ball attack's defenders (FishInfo.EQUIP_FISH_MAX_COUNT).
	const int FBA_FISH_MAX = 3;

	static readonly string Root = AppContext.BaseDirectory;
	static JsonObject replies;
	static readonly Dictionary<string, Account> accountsById = new Dictionary<string, Account>();
	static readonly Dictionary<string, Account> accountsByToken = new Dictionary<string, Account>();
	static long lastSeq = 1000;

	static void Main()
	{
		string address = Environment.GetEnvironmentVariable("GAME_SERVER");
		if (string.IsNullOrEmpty(address)) address = "http://127.0.0.1:8250/";
		if (!address.EndsWith("/")) address += "/";
		string table = Environment.GetEnvironmentVariable("GAME_SERVER_REPLIES");
		replies = (JsonObject)JsonNode.Parse(File.ReadAllText(string.IsNullOrEmpty(table) ? Path.Combine(Root, "replies.json") : table));

		var listener = new HttpListener();
		listener.Prefixes.Add(address);
		listener.Start();
		string basePath = new Uri(address).AbsolutePath;
		Console.WriteLine("Game server stand-in listening on " + address);

		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			try
			{
				Handle(context, basePath);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				try { context.Response.StatusCode = 500; }
				catch (InvalidOperationException) { }
			}
			try { context.Response.Close(); }
			catch (HttpListenerException) { }
		}
	}

	static void Handle(HttpListenerContext context, string basePath)
	{
		HttpListenerRequest request = context.Request;
		string path = request.Url.AbsolutePath;
		string name = path.StartsWith(basePath) ? path.Substring(basePath.Length) : path.TrimStart('/');

		NameValueCollection fields = HttpUtility.ParseQueryString(request.Url.Query);
		if (request.HasEntityBody)
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));

		if (replies.ContainsKey(name))
		{
			JsonObject reply = Reply(name, fields);
			Console.WriteLine(request.HttpMethod + " " + name + " -> " + reply["status"]);
			Send(context.Response, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(reply.ToJsonString()));
			return;
		}

		byte[] file = null;
		string type = "application/octet-stream";
		if (name.StartsWith("data/"))
			file = Bundle(name);
		else if (name == "legal" && IsPlainName(fields["type"]))
		{
			file = ReadFile(Path.Combine("legal", fields["type"] + ".html"));
			type = "text/html; charset=utf-8";
		}
		else
		{
			file = ReadFile(name);
			if (name.EndsWith(".png")) type = "image/png";
		}
		Console.WriteLine(request.HttpMethod + " " + name + (file == null ? " -> not found" : ""));
		if (file == null)
			context.Response.StatusCode = 404;
		else
			Send(context.Response, type, file);
	}

	static void Send(HttpListenerResponse response, string type, byte[] body)
	{
		response.ContentType = type;
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
	}

	// The endpoint's entry of the table with the request's values put in; the account endpoints add
	// or read the account in memory.
	static JsonObject Reply(string name, NameValueCollection fields)
	{
		var reply = new JsonObject { ["status"] = 0 };
		JsonNode entry = replies[name + " " + fields["store_seq"]] ?? replies[name];
		foreach (var pair in (JsonObject)Fill(entry.DeepClone(), fields))
			reply[pair.Key] = pair.Value?.DeepClone();

		string id = fields["google_id"] ?? fields["guest_id"] ?? fields["apple_id"] ?? fields["facebook_id"] ?? string.Empty;
		Account account;
		switch (name)
		{
			case "create_user":
				if (!accountsById.TryGetValue(id, out account))
				{
					account = new Account { UserSeq = (accountsById.Count + 1).ToString(), Token = Guid.NewGuid().ToString("N") };
					account.Items = (JsonArray)replies["check_user"]["equip_list"].DeepClone();
					account.Aquarium = (JsonObject)replies["get_aquariuminfo"]["aquarium_info"].DeepClone();
					account.Buffs = (JsonArray)replies["get_farminfo_m"]["buff_list"].DeepClone();
					account.Posts = (JsonArray)replies["view_post"]["post_list"].DeepClone();
					account.Friends = (JsonArray)replies["view_friend"]["friend_list"].DeepClone();
					account.Requests = (JsonArray)replies["view_response_friend"]["response_friend"].DeepClone();
					foreach (string key in Money.Concat(Kept))
						account.Info[key] = replies["check_user"]["user_info"][key].DeepClone();
					accountsById[id] = account;
					accountsByToken[account.Token] = account;
				}
				reply["access_token"] = account.Token;
				reply["user_seq"] = account.UserSeq;
				return reply;
			case "check_user":
				// A platform login sends both ids; the platform id is the one its account was made with.
				if (!accountsById.TryGetValue(id, out account) && !accountsById.TryGetValue(fields["guest_id"] ?? string.Empty, out account))
					return new JsonObject { ["status"] = CODE_UNKNOWN_ERROR };
				if (account.Deleted && fields["not_delete"] != "1")
					return new JsonObject { ["status"] = CODE_DELETED_USER };
				account.Deleted = false;
				accountsById[id] = account;
				var info = (JsonObject)reply["user_info"];
				info["user_seq"] = account.UserSeq;
				foreach (var pair in account.Info)
					info[pair.Key] = pair.Value.DeepClone();
				reply["access_token_info"] = new JsonObject { ["access_token"] = account.Token };
				reply["equip_list"] = WithLocks(account, account.Items, "lock_item", "inven_seq");
				if (account.Pieces != null) reply["piece_list"] = account.Pieces.DeepClone();
				return reply;
		}

		if (!accountsByToken.TryGetValue(fields["access_token"] ?? string.Empty, out account))
			return reply;
		switch (name)
		{
			case "delete_user_m":
				account.Deleted = true;
				break;
			case "lock_item":
			case "lock_battlefish":
			{
				string thing = name + " " + (fields["inven_seq"] ?? fields["my_fish_seq"]);
				bool locked = account.Locked.Add(thing);
				if (!locked) account.Locked.Remove(thing);
				reply["lock_yn"] = locked ? 1 : 0;
				break;
			}
			case "update_user":
			case "update_tutorial_m":
			{
				// What the account changed and the check-user reply carries back (character, nickname,
				// tutorial step) is kept for its next login.
				var known = (JsonObject)replies["check_user"]["user_info"];
				foreach (string key in fields.AllKeys)
					if (key != null && known.ContainsKey(key))
						account.Info[key] = Value(fields[key]);
				break;
			}
			case "start_fishing":
			{
				// A cast takes the stage's hooks (view_map_m's hook, three times as many in triple mode,
				// whose casts are counted); the retry of a lost fish (fish_history_seq) also its rubies,
				// 3 for a fish above tier 1, else 2 (the retry popup's).
				bool triple = fields["x3_mode"] == "1";
				JsonNode stage = Find((JsonArray)replies["view_map_m"]["stage_list"], "stage_seq", fields["stage_seq"]);
				long hooks = (stage?["hook"] == null ? 1 : Get(stage, "hook")) * (triple ? 3 : 1);
				long rubies = fields["fish_history_seq"] == null || account.Catch == null ? 0 : Get(FishData(Get(account.Catch, "fish_seq")), "tier") > 1 ? 3 : 2;
				if (Get(account.Info, "hook") < hooks)
					return new JsonObject { ["status"] = triple ? CODE_NOT_ENOUGH_HOOK_X3 : CODE_NOT_ENOUGH_HOOK };
				if (!Spend(account, "cash", rubies))
					return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				Spend(account, "hook", hooks);
				reply["hook"] = Get(account.Info, "hook");
				if (rubies > 0) reply["cash"] = Get(account.Info, "cash");
				if (triple) account.TripleUses++;
				account.Catch = reply["fish_info"]?.DeepClone();
				break;
			}
			case "update_fishing":
				// A lost fish hands over nothing; a catch pays the coin and exp of the fish start_fishing
				// handed out, and its item is a new one.
				if (fields["fishing_fail"] == "1")
				{
					reply.Remove("item");
					reply["coin"] = 0;
					reply["get_exp"] = 0;
					break;
				}
				if (account.Catch != null)
				{
					reply["coin"] = account.Catch["coin"]?.DeepClone() ?? reply["coin"];
					reply["get_exp"] = account.Catch["exp"]?.DeepClone() ?? reply["get_exp"];
				}
				Spend(account, "coin", -Get(reply, "coin"));
				GainExp(account, reply);
				Keep(account, reply["item"]);
				break;
			case "receive_make_item":
				Keep(account, reply["item"]);
				break;
			case "receive_post":
			{
				// What the mail holds: money, or a new item; the mail goes.
				JsonNode post = Find(account.Posts, "post_seq", fields["post_seq"]);
				if (post == null)
					return new JsonObject { ["status"] = CODE_NO_ITEM };
				account.Posts.Remove(post);
				reply.Remove("coin");
				long seq = long.TryParse(fields["item_seq"], out long chosen) ? chosen : Get(post, "item_seq");
				if (MoneyItems.TryGetValue(seq, out string money))
				{
					Spend(account, money, -Get(post, "item_count"));
					reply[money] = 0;
				}
				else
					reply["item"] = NewItem(account, seq);
				break;
			}
			case "receive_all_post":
			{
				// The money of every mail of that tab; those mails go.
				long coin = Get(account.Info, "coin");
				foreach (JsonNode post in new List<JsonNode>(account.Posts))
					if (post["state"].ToString() == fields["state"] && MoneyItems.TryGetValue(Get(post, "item_seq"), out string money))
					{
						Spend(account, money, -Get(post, "item_count"));
						reply[money] = 0;
						account.Posts.Remove(post);
					}
				reply["add_coin"] = Get(account.Info, "coin") - coin;
				break;
			}
			case "usestore":
			{
				// The store item's price is taken and its amount or item handed over.
				JsonObject store = null;
				string list = null;
				foreach (var pair in (JsonObject)replies["viewstore"])
					if (pair.Value is JsonArray items && Find(items, "store_seq", fields["store_seq"]) is JsonObject found)
					{
						store = found;
						list = pair.Key;
					}
				if (store == null) break;
				long cash = Get(account.Info, "cash");
				foreach (string money in Money)
					if (Get(account.Info, money) < Get(store, money))
						return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				foreach (string money in Money)
					Spend(account, money, Get(store, money));
				if (fields["nickname"] != null)
					account.Info["nickname"] = fields["nickname"];
				if (MoneyLists.TryGetValue(list, out string kind))
					Spend(account, kind, -Get(store, "amount"));
				if (reply["item_list"] is JsonArray handed)
					foreach (JsonNode item in handed)
						Keep(account, item);
				else if (store["item_seq"] != null)
					reply["item_info"] = NewItem(account, Get(store, "item_seq"));
				var after = new JsonObject();
				foreach (string money in Money)
					if (money != "cash" || Get(account.Info, "cash") != cash)
						after[money] = Get(account.Info, money);
				reply["after_money_info"] = after;
				break;
			}
			case "enchant_item":
			{
				// The item asked for, its level raised by the levels asked for their emeralds, the item's
				// tier × 10 a level (ItemPowerUpPopup.updateLevelUpPrice).
				JsonNode item = Find(account.Items, "inven_seq", fields["inven_seq"]);
				if (item == null) break;
				long count = long.TryParse(fields["enchant_cnt"], out long asked) ? asked : 0;
				if (!Spend(account, "emerald", count * Get(ItemData(Get(item, "item_seq")), "itemTier") * 10))
					return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				item["enchant_lv"] = Get(item, "enchant_lv") + count;
				JsonObject shown = Shown(item);
				reply["item"] = shown;
				reply["item_info"] = shown.DeepClone();
				break;
			}
			case "evolution_item":
			{
				// An item at rarity 5 with a next item (the item list's changeItemSeq) becomes that item
				// for its tier × 100 emeralds (ItemUpgradePopup); any other goes up a rarity for its
				// tier × 50 (ItemComposePopup). Either starts again at level 1.
				JsonNode item = Find(account.Items, "inven_seq", fields["inven_seq"]);
				if (item == null) break;
				JsonNode data = ItemData(Get(item, "item_seq"));
				long rarity = Get(item["rarity"] == null ? data : item, "rarity");
				bool upgrade = rarity >= 5 && Get(data, "changeItemSeq") != 0;
				if (!Spend(account, "emerald", Get(data, "itemTier") * (upgrade ? 100 : 50)))
					return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				if (upgrade)
				{
					item["item_seq"] = Get(data, "changeItemSeq");
					((JsonObject)item).Remove("rarity");
				}
				else
					item["rarity"] = rarity + 1;
				item["enchant_lv"] = 1;
				reply["item"] = Shown(item);
				break;
			}
			case "cell_item":
			case "broken_item":
				// The items go; a sale pays each item's sell price from the item list, a break-down
				// the reply's emeralds.
				foreach (string seq in Listed(fields, "inven_seqs"))
					if (Find(account.Items, "inven_seq", seq) is JsonNode item)
					{
						account.Items.Remove(item);
						if (name == "cell_item") Spend(account, "coin", -Get(ItemData(Get(item, "item_seq")), "sellCoinCost"));
					}
				if (name == "broken_item") Spend(account, "emerald", -Get(reply, "add_emerald"));
				break;
			case "exten_inven":
			{
				// The next extension's price from check_user's exten_list; five more equip slots.
				long extended = Get(account.Info, "equip_count") + 1;
				JsonNode price = Find((JsonArray)replies["check_user"]["exten_list"], "exten_count", extended.ToString());
				if (!Spend(account, "cash", Get(price, "exten_cash")))
					return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				account.Info["equip_count"] = extended;
				account.Info["equip_tab"] = Get(account.Info, "equip_tab") + EQUIP_SLOTS_PER_EXTENSION;
				reply["equip_count"] = extended;
				reply["equip_tab"] = account.Info["equip_tab"].DeepClone();
				reply["cash"] = Get(account.Info, "cash");
				break;
			}
			case "get_aquariuminfo":
			{
				if (fields["other_seq"] != null) break;
				// The fishery as the account has it: its fish with their locks, the battle fish among them.
				var aquarium = (JsonObject)account.Aquarium.DeepClone();
				aquarium["fish_list"] = WithLocks(account, (JsonArray)account.Aquarium["fish_list"], "lock_battlefish", "my_fish_seq");
				var battle = new JsonArray();
				foreach (JsonNode fish in (JsonArray)aquarium["fish_list"])
					fish["equip"] = 0;
				foreach (JsonNode one in LineUp(account))
				{
					var fish = (JsonObject)Find((JsonArray)aquarium["fish_list"], "my_fish_seq", one["my_fish_seq"].ToString());
					fish["equip"] = 1;
					var kept = (JsonObject)fish.DeepClone();
					kept["fish_order"] = one["fish_order"].DeepClone();
					kept["fba_fish_seq"] = one["fish_order"].DeepClone();
					kept["is_ceo_fish"] = Get(one, "is_ceo_fish");
					battle.Add(kept);
				}
				aquarium["battle_fish_list"] = battle;
				reply["aquarium_info"] = aquarium;
				break;
			}
			case "sell_fish":
			case "sell_battlefish":
			{
				// The fish go and pay their coin (a whole tank's, for sell_type 2).
				var sold = new List<string>(Listed(fields, "my_fish_seqs"));
				if (fields["my_fish_seq"] != null) sold.Add(fields["my_fish_seq"]);
				var fishes = (JsonArray)account.Aquarium["fish_list"];
				if (fields["sell_type"] == "2")
					foreach (JsonNode fish in fishes) sold.Add(fish["my_fish_seq"].ToString());
				foreach (string seq in sold)
					if (Find(fishes, "my_fish_seq", seq) is JsonNode fish)
					{
						fishes.Remove(fish);
						Spend(account, "coin", -Get(fish, "coin"));
					}
				break;
			}
			case "growth_battlefish":
			{
				// The fish grows by enchant_cnt levels, up to 5, from the level it has now, for its tier
				// × 2000 coin a level (FishPowerUpPopup.updateLevelUpPrice).
				JsonNode fish = Find((JsonArray)account.Aquarium["fish_list"], "my_fish_seq", fields["my_fish_seq"]);
				if (fish == null) break;
				int.TryParse(fields["enchant_cnt"], out int count);
				if (!Spend(account, "coin", count * Get(fish, "fish_tier") * 2000))
					return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				fish["fish_level"] = Math.Min(5, Get(fish, "fish_level") + count);
				reply["fish"]["fish_level"] = fish["fish_level"].DeepClone();
				reply["fish"]["fish_tier"] = fish["fish_tier"].DeepClone();
				break;
			}
			case "evolution_battlefish":
			case "ultimate_battlefish":
			{
				// The fish goes up a rarity for its tier × 10000 coin (FishUpgradePopup; a second fish
				// picked as material goes), or up a tier for the transcend price of its level
				// (FishInfo.getTranscendPrice); it keeps the rest, its change_fish_seq too.
				var fishes = (JsonArray)account.Aquarium["fish_list"];
				JsonNode fish = Find(fishes, "my_fish_seq", fields["my_fish_seq1"]);
				if (fish == null) break;
				bool evolution = name == "evolution_battlefish";
				long price = evolution ? Get(fish, "fish_tier") * 10000 : Math.Max(0, TRANSCEND_PRICE * (Get(fish, "fish_level") - 3));
				if (!Spend(account, "coin", price))
					return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				if (evolution)
					fish["rarity"] = (fish["rarity"] == null ? 1 : Get(fish, "rarity")) + 1;
				else
					fish["fish_tier"] = Get(fish, "fish_tier") + 1;
				if (evolution && fields["my_fish_seq2"] != fields["my_fish_seq1"] && Find(fishes, "my_fish_seq", fields["my_fish_seq2"]) is JsonNode material)
					fishes.Remove(material);
				reply["fish"] = fish.DeepClone();
				break;
			}
			case "mix_battlefish":
			{
				// The reply's new fish takes both fish's place, for the compose price of the first
				// fish's tier (FishInfo.COMPOSE_PRICE, 50000 a tier up to 4).
				var fishes = (JsonArray)account.Aquarium["fish_list"];
				long tier = Get(Find(fishes, "my_fish_seq", fields["my_fish_seq1"]), "fish_tier");
				if (!Spend(account, "coin", tier >= 1 && tier <= 4 ? tier * 50000 : 0))
					return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				foreach (string seq in new[] { fields["my_fish_seq1"], fields["my_fish_seq2"] })
					if (Find(fishes, "my_fish_seq", seq) is JsonNode one) fishes.Remove(one);
				fishes.Add(reply["fish"].DeepClone());
				break;
			}
			case "get_farminfo_m":
				reply["buff_list"] = account.Buffs.DeepClone();
				break;
			case "receive_attendance":
			{
				// The day's reward of the attendance table; the next day is the account's next.
				long day = Get(account.Info, "attendance_day");
				string[] row = Row(Path.Combine("TextData", "attendance.txt"), day);
				if (row != null && MoneyItems.TryGetValue(long.Parse(row[1]), out string money))
				{
					Spend(account, money, -long.Parse(row[2]));
					reply[money] = Get(account.Info, money);
				}
				long streak = Get(account.Info, "attendance_streak") + 1;
				account.Info["attendance_day"] = day + 1;
				account.Info["attendance_streak"] = streak;
				reply["attendance_day"] = day + 1;
				reply["attendance_streak"] = streak;
				break;
			}
			case "receive_quest_reward_m":
			case "receive_stage_reward_renewal_m":
			{
				// The mission's or stage's reward from its list (money: the amount, hooks the new
				// total; else a new item), kept as taken.
				bool quest = name == "receive_quest_reward_m";
				JsonNode listed = quest ? Find((JsonArray)replies["view_quest_m"]["quest_list"], "quest_seq", fields["quest_seq"])
					: Find((JsonArray)replies["view_map_m"]["stage_list"], "stage_seq", fields["stage_seq"]);
				if (listed == null) break;
				account.Claimed.Add(quest ? "quest " + fields["quest_seq"] : "stage " + fields["stage_seq"]);
				long seq = Get(listed, "reward_seq"), count = Get(listed, quest ? "reward_cnt" : "amount");
				reply.Remove("coin");
				if (!quest)
					reply["reward_info"] = new JsonObject { ["reward_seq"] = seq, ["amount"] = count };
				if (MoneyItems.TryGetValue(seq, out string money))
				{
					Spend(account, money, -count);
					if (quest) reply[money] = money == "hook" ? Get(account.Info, money) : count;
				}
				else if (quest)
					reply["item_info"] = NewItem(account, seq);
				else
					for (int i = 0; i < count; i++) NewItem(account, seq);
				break;
			}
			case "view_quest_m":
			case "view_map_m":
				foreach (JsonNode one in (JsonArray)reply[name == "view_quest_m" ? "quest_list" : "stage_list"])
					if (account.Claimed.Contains(name == "view_quest_m" ? "quest " + one["quest_seq"] : "stage " + one["stage_seq"]))
						one["reward_yn"] = 1;
				break;
			case "set_league_join_m":
				account.Catch = reply["fish_info"]?.DeepClone();
				break;
			case "set_league_end_m":
				// A caught fish pays the coin of the fish set_league_join_m handed out.
				if (fields["catching"] == "1" && account.Catch != null)
				{
					reply["coin"] = Get(account.Catch, "coin");
					Spend(account, "coin", -Get(account.Catch, "coin"));
				}
				break;
			case "view_post":
				reply["post_list"] = account.Posts.DeepClone();
				break;
			case "receive_friend_connect_reward":
				// The reward goes to the mail; the coin is the account's.
				Mail(account, reply["post"]);
				reply.Remove("post");
				reply["coin"] = Get(account.Info, "coin");
				break;
			case "get_fishbookreward_m":
				Mail(account, Find((JsonArray)replies["view_fish_book_m"]["fish_book_list"], "book_seq", fields["book_seq"]));
				break;
			case "get_themebookreward_m":
				if (fields["theme_type"] == "0")
					Mail(account, Find((JsonArray)replies["view_fish_book_m"]["fish_theme_list"], "theme_seq", fields["theme_seq"]));
				break;
			case "view_friend":
				reply["friend_list"] = account.Friends.DeepClone();
				break;
			case "view_response_friend":
				reply["response_friend"] = account.Requests.DeepClone();
				break;
			case "response_friend":
			case "remove_friend":
			{
				// An answered request goes, an accepted one's user joins the friends; a removed friend goes.
				JsonArray from = name == "remove_friend" ? account.Friends : account.Requests;
				JsonNode user = Find(from, "user_seq", fields["other_seq"]);
				if (user == null) break;
				from.Remove(user);
				if (name == "response_friend" && fields["friend_yn"] == "1")
					account.Friends.Add(user);
				break;
			}
			case "equip_item":
			case "unequip_item":
			{
				// The item is worn (the one of its kind worn before comes off) or comes off.
				JsonNode item = Find(account.Items, "inven_seq", fields["inven_seq"]);
				if (item == null) break;
				if (name == "equip_item")
					foreach (JsonNode one in account.Items)
						if (Get(one, "item_type") == Get(item, "item_type"))
							one["equip"] = 0;
				item["equip"] = name == "equip_item" ? 1 : 0;
				break;
			}
			case "set_fba_fish":
			case "set_fba_ceofish":
			{
				// The defence line-up: a fish joins at its end (a full one loses its first), or a
				// defender becomes the CEO fish; each defender's number is its place.
				JsonArray lineUp = LineUp(account);
				if (name == "set_fba_ceofish")
				{
					foreach (JsonNode one in lineUp)
						one["is_ceo_fish"] = Get(one, "fish_order").ToString() == fields["fba_fish_seq"] ? 1 : 0;
					break;
				}
				if (Find(lineUp, "my_fish_seq", fields["my_fish_seq"]) == null && Find((JsonArray)account.Aquarium["fish_list"], "my_fish_seq", fields["my_fish_seq"]) != null)
				{
					if (lineUp.Count >= FBA_FISH_MAX) lineUp.RemoveAt(0);
					lineUp.Add(new JsonObject { ["my_fish_seq"] = Value(fields["my_fish_seq"]), ["is_ceo_fish"] = 0 });
				}
				var defenders = new JsonArray();
				foreach (JsonNode one in LineUp(account))
					defenders.Add(new JsonObject { ["my_fish_seq"] = one["my_fish_seq"].DeepClone(), ["fba_fish_seq"] = one["fish_order"].DeepClone(), ["is_ceo_fish"] = Get(one, "is_ceo_fish") });
				reply["fba_fish_list"] = defenders;
				break;
			}
			case "upgrade_aquariumbuff":
			{
				// The buff's next level, for its up_cash.
				JsonNode buff = Find(account.Buffs, "buff_type", fields["buff_type"]);
				if (buff == null) break;
				if (!Spend(account, "cash", Get(buff, "up_cash")))
					return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				var next = (JsonObject)reply["buff_info"];
				next["level"] = Get(buff, "level") + 1;
				account.Buffs[account.Buffs.IndexOf(buff)] = next.DeepClone();
				next["cash"] = Get(account.Info, "cash");
				break;
			}
			case "upgrade_aquarium":
			{
				// The fishery's next level for the price aquarium_exten.txt gives the level it has (its
				// extenType 1 in coin, else cash), while the table prices the level it reaches too.
				string[] row = Row(Path.Combine("TextData", "aquarium_exten.txt"), account.AquariumLevel);
				if (row == null || Row(Path.Combine("TextData", "aquarium_exten.txt"), long.Parse(row[1])) == null)
					return new JsonObject { ["status"] = CODE_MAX };
				string money = row[2] == "1" ? "coin" : "cash";
				if (!Spend(account, money, long.Parse(row[3])))
					return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				account.AquariumLevel = int.Parse(row[1]);
				reply["aquarium_level"] = account.AquariumLevel;
				reply[money] = Get(account.Info, money);
				break;
			}
			case "exten_aquarium":
			{
				// The tank's next size for the coin its aquarium_info lists (what the extension popups
				// show), which then rises to TANK_PRICE_STEP a size (AquariumInfo.getUpgradePrice).
				long size = Get(account.Aquarium, "size_lv");
				if (size >= TANK_MAX_SIZE)
					return new JsonObject { ["status"] = CODE_MAX };
				if (!Spend(account, "coin", Get(account.Aquarium, "coin")))
					return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
				account.Aquarium["size_lv"] = size + 1;
				account.Aquarium["coin"] = TANK_PRICE_STEP * (size + 1);
				reply["exten"] = size + 1;
				reply["coin"] = Get(account.Info, "coin");
				break;
			}
			case "get_fba_info_m":
				reply["fba_info"]["ticket"] = Math.Max(0, Get(reply["fba_info"], "ticket") - account.TicketsUsed);
				break;
			case "set_fba_find_m":
				// An attack takes a ticket, or with cash 1 a ruby (all the ticket popup asks for).
				if (fields["cash"] == "1")
				{
					if (!Spend(account, "cash", 1))
						return new JsonObject { ["status"] = CODE_NOT_ENOUGH };
					reply["cash"] = Get(account.Info, "cash");
				}
				else if (Get(replies["get_fba_info_m"]["fba_info"], "ticket") <= account.TicketsUsed)
					return new JsonObject { ["status"] = CODE_NO_TICKET };
				else
					account.TicketsUsed++;
				break;
			case "set_fba_end_m":
			{
				// A lost battle keeps the rank points and robs nothing; a won one hands over one of
				// each chest it robbed (chest_item_list): coin, a piece or an item.
				if (fields["win"] != "1")
				{
					reply["battle_result"]["after_rank_point"] = reply["battle_result"]["before_rank_point"].DeepClone();
					reply.Remove("chest_list");
					break;
				}
				var chests = new JsonArray();
				foreach (string seq in Listed(fields, "chest_item_list"))
				{
					long itemSeq = long.Parse(seq);
					chests.Add(new JsonObject { ["item_seq"] = itemSeq, ["item_count"] = 1 });
					if (MoneyItems.TryGetValue(itemSeq, out string money))
						Spend(account, money, -1);
					else if (Get(ItemData(itemSeq), "type") == 8)
						AddPiece(account, itemSeq);
					else
						NewItem(account, itemSeq);
				}
				reply["chest_list"] = chests;
				break;
			}
			case "get_farm_emerald_m":
				Spend(account, "emerald", -Get(reply, "emerald"));
				break;
		}
		if (Balances.Contains(name))
			foreach (string money in Money)
				if (reply.ContainsKey(money))
					reply[money] = Get(account.Info, money);
		if (reply.ContainsKey("x3_cnt"))
			reply["x3_cnt"] = Get(reply, "x3_cnt") + account.TripleUses;
		return reply;
	}

	// Takes n of that money from the account (n below 0 adds); false, taking nothing, when it has less.
	static bool Spend(Account account, string money, long n)
	{
		long left = Get(account.Info, money) - n;
		if (left < 0) return false;
		account.Info[money] = left;
		return true;
	}

	// A catch's exp joins the account's; crossing total_exp raises the level by one (the reply's level
	// opens the level-up popup) to its row of the level table (level_info: level, exp, totalExp, itemSeq,
	// itemCount, atk, str, dex, maxHook, skillPoint): its total_exp, the atk, str and dex it adds, its
	// max_hook and its skill points, and its reward of money (itemCount of the money item itemSeq) paid.
	static void GainExp(Account account, JsonObject reply)
	{
		long exp = Get(account.Info, "exp") + Get(reply, "get_exp");
		account.Info["exp"] = exp;
		reply["exp"] = exp;
		reply.Remove("level");
		if (exp < Get(account.Info, "total_exp")) return;
		long level = Get(account.Info, "level") + 1;
		string[] row = Row(Path.Combine("bundles", "textdata", "level_info.txt"), level);
		account.Info["level"] = level;
		reply["level"] = level;
		if (row != null)
		{
			account.Info["total_exp"] = long.Parse(row[2]);
			string[] stats = { "atk", "str", "dex" };
			for (int i = 0; i < stats.Length; i++)
			{
				account.Info[stats[i]] = Get(account.Info, stats[i]) + long.Parse(row[5 + i]);
				reply[stats[i]] = Get(account.Info, stats[i]);
			}
			account.Info["max_hook"] = long.Parse(row[8]);
			reply["max_hook"] = long.Parse(row[8]);
			account.Info["skill_point"] = Get(account.Info, "skill_point") + long.Parse(row[9]);
			reply["skill_point"] = long.Parse(row[9]);
			if (MoneyItems.TryGetValue(long.Parse(row[3]), out string money))
			{
				Spend(account, money, -long.Parse(row[4]));
				reply["up_" + money] = long.Parse(row[4]);
			}
		}
		reply["total_exp"] = account.Info["total_exp"].DeepClone();
	}

	// One more of that piece for the account.
	static void AddPiece(Account account, long itemSeq)
	{
		account.Pieces ??= (JsonArray)replies["check_user"]["piece_list"].DeepClone();
		if (Find(account.Pieces, "item_seq", itemSeq.ToString()) is JsonNode piece)
			piece["amount"] = Get(piece, "amount") + 1;
		else
			account.Pieces.Add(new JsonObject { ["item_seq"] = itemSeq, ["item_type"] = 8, ["amount"] = 1 });
	}

	// The account's defence line-up (its fishery's battle_fish_list), the fish it no longer has left
	// out, each defender's fish_order its place (1, 2, ...).
	static JsonArray LineUp(Account account)
	{
		var lineUp = (JsonArray)account.Aquarium["battle_fish_list"];
		foreach (JsonNode one in new List<JsonNode>(lineUp))
			if (Find((JsonArray)account.Aquarium["fish_list"], "my_fish_seq", one["my_fish_seq"].ToString()) == null)
				lineUp.Remove(one);
		for (int i = 0; i < lineUp.Count; i++)
			lineUp[i]["fish_order"] = i + 1;
		return lineUp;
	}

	// A new mail for the account with what the entry holds (item_seq x item_count), in its tab
	// (PostInfo.TAB_TYPE: hooks 1, other money 2, items 3).
	static void Mail(Account account, JsonNode reward)
	{
		if (reward == null) return;
		long seq = Get(reward, "item_seq");
		int state = !MoneyItems.TryGetValue(seq, out string money) ? 3 : money == "hook" ? 1 : 2;
		account.Posts.Add(new JsonObject { ["post_seq"] = ++lastSeq, ["state"] = state, ["item_seq"] = seq, ["item_count"] = Get(reward, "item_count"), ["reg_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
	}

	// A number the node holds under that key; 0 when it has none.
	static long Get(JsonNode node, string key)
	{
		return node?[key] == null ? 0 : long.Parse(node[key].ToString());
	}

	// The list's entry whose key holds that value, or null.
	static JsonNode Find(JsonArray list, string key, string value)
	{
		foreach (JsonNode one in list)
			if (one?[key] != null && one[key].ToString() == value) return one;
		return null;
	}

	// A list the request sends (key:0, key:1, ... reach the server as the key's values).
	static string[] Listed(NameValueCollection fields, string key)
	{
		return fields.GetValues(key) ?? new string[0];
	}

	// A copy of the list with each entry's lock as the account keeps it.
	static JsonArray WithLocks(Account account, JsonArray list, string kind, string seqKey)
	{
		var copy = (JsonArray)list.DeepClone();
		foreach (JsonNode one in copy)
			one["lock_yn"] = account.Locked.Contains(kind + " " + one[seqKey]) ? 1 : 0;
		return copy;
	}

	// An item the reply hands over joins the account's items.
	static void Keep(Account account, JsonNode item)
	{
		if (item?["inven_seq"] == null) return;
		var kept = (JsonObject)item.DeepClone();
		kept["equip"] = 0;
		kept["current_exp"] = 0;
		account.Items.Add(kept);
	}

	// A new item of that kind (its type from the item list) for the account.
	static JsonObject NewItem(Account account, long itemSeq)
	{
		var item = new JsonObject { ["inven_seq"] = ++lastSeq, ["item_seq"] = itemSeq, ["item_type"] = Get(ItemData(itemSeq), "type"), ["equip"] = 0, ["enchant_lv"] = 1 };
		Keep(account, item);
		return item;
	}

	// The item list's entry for that item (the item bundle's item_<seq>), or null.
	static JsonNode ItemData(long itemSeq)
	{
		byte[] file = ReadFile(Path.Combine("bundles", "item", "item_" + itemSeq + ".prefab"));
		return file == null ? null : JsonNode.Parse(file)?["Item"];
	}

	// The item as a reply carries it: the account's item with the item list's name, tier (item_lv),
	// sell price and rarity, unless the item has a rarity of its own (a compose's).
	static JsonObject Shown(JsonNode item)
	{
		var shown = (JsonObject)item.DeepClone();
		JsonNode data = ItemData(Get(item, "item_seq"));
		foreach (var key in ItemKeys)
			if (data?[key.Key] != null && (key.Value != "rarity" || item["rarity"] == null))
				shown[key.Value] = data[key.Key].DeepClone();
		return shown;
	}

	// The fish list's entry for that fish (the fishdata bundle's <seq>), or null.
	static JsonNode FishData(long fishSeq)
	{
		byte[] file = ReadFile(Path.Combine("bundles", "fishdata", fishSeq + ".prefab"));
		return file == null ? null : JsonNode.Parse(file)?["FishInfo"];
	}

	// The row of a tab-separated table under files/ (a header line, then rows) whose first column is
	// that number, or null.
	static string[] Row(string table, long first)
	{
		byte[] file = ReadFile(table);
		if (file == null) return null;
		string[] lines = Encoding.UTF8.GetString(file).Split('\n');
		for (int i = 1; i < lines.Length; i++)
		{
			string[] row = lines[i].TrimEnd('\r').Split('\t');
			if (row[0] == first.ToString()) return row;
		}
		return null;
	}

	// Replaces "$field" / "$field[]" strings with the request's values; a field the request lacks
	// drops the key (or list element).
	static JsonNode Fill(JsonNode node, NameValueCollection fields)
	{
		if (node is JsonObject obj)
		{
			foreach (string key in new List<string>(GetKeys(obj)))
			{
				JsonNode value = Fill(obj[key], fields);
				if (value == null) obj.Remove(key);
				else if (value != obj[key]) obj[key] = value;
			}
		}
		else if (node is JsonArray array)
		{
			for (int i = array.Count - 1; i >= 0; i--)
			{
				JsonNode value = Fill(array[i], fields);
				if (value == null) array.RemoveAt(i);
				else if (value != array[i]) array[i] = value;
			}
		}
		else if (node is JsonValue n && n.TryGetValue(out string fresh) && fresh == "#new")
			return JsonValue.Create(++lastSeq);
		else if (node is JsonValue v && v.TryGetValue(out string s) && s.StartsWith("$"))
		{
			bool list = s.EndsWith("[]");
			string field = list ? s.Substring(1, s.Length - 3) : s.Substring(1);
			string[] values = fields.GetValues(field);
			if (values == null) return null;
			if (!list) return Value(values[0]);
			var all = new JsonArray();
			foreach (string one in values) all.Add(Value(one));
			return all;
		}
		return node;
	}

	static IEnumerable<string> GetKeys(JsonObject obj)
	{
		foreach (var pair in obj) yield return pair.Key;
	}

	// A request value as the client reads it back: a number when it is one, else text.
	static JsonNode Value(string text)
	{
		if (long.TryParse(text, out long number) && number.ToString() == text) return JsonValue.Create(number);
		return JsonValue.Create(text);
	}

	// data/<appSeq>/<name>_<index> -> files/bundles/<name> as a zip of its files.
	static byte[] Bundle(string name)
	{
		string file = name.Substring(name.LastIndexOf('/') + 1);
		int cut = file.LastIndexOf('_');
		if (cut <= 0) return null;
		string folder = Path.Combine(Root, "files", "bundles", file.Substring(0, cut));
		if (!IsPlainName(file.Substring(0, cut)) || !Directory.Exists(folder)) return null;

		using (var memory = new MemoryStream())
		{
			using (var zip = new ZipArchive(memory, ZipArchiveMode.Create))
				foreach (string path in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
				{
					ZipArchiveEntry entry = zip.CreateEntry(Path.GetRelativePath(folder, path).Replace('\\', '/'));
					using (Stream output = entry.Open())
					using (Stream input = File.OpenRead(path))
						input.CopyTo(output);
				}
			return memory.ToArray();
		}
	}

	// A file under files/, or null; paths that would leave the folder are refused.
	static byte[] ReadFile(string relative)
	{
		string folder = Path.GetFullPath(Path.Combine(Root, "files")) + Path.DirectorySeparatorChar;
		string full = Path.GetFullPath(Path.Combine(folder, relative));
		if (!full.StartsWith(folder) || !File.Exists(full)) return null;
		return File.ReadAllBytes(full);
	}

	static bool IsPlainName(string name)
	{
		return !string.IsNullOrEmpty(name) && name == Path.GetFileName(name) && name != "..";
	}
}
