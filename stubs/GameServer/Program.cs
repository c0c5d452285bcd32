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
//    growth_battlefish raises the fish's level (from get_aquariuminfo's fish list) by enchant_cnt.
//  - data/<appSeq>/<name>_<index>: the bundle folder files/bundles/<name>, zipped into the engine
//    stand-in's bundle format (one entry per file). legal?lang=..&type=..: files/legal/<type>.html.
//    Any other path: the file of that name under files/ (the notice images).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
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
		public readonly Dictionary<string, int> FishLevels = new Dictionary<string, int>();
	}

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
					accountsById[id] = account;
					accountsByToken[account.Token] = account;
				}
				reply["access_token"] = account.Token;
				reply["user_seq"] = account.UserSeq;
				break;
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
				break;
			case "delete_user_m":
				if (accountsByToken.TryGetValue(fields["access_token"] ?? string.Empty, out account))
					account.Deleted = true;
				break;
			case "lock_item":
			case "lock_battlefish":
				if (accountsByToken.TryGetValue(fields["access_token"] ?? string.Empty, out account))
				{
					string thing = name + " " + (fields["inven_seq"] ?? fields["my_fish_seq"]);
					bool locked = account.Locked.Add(thing);
					if (!locked) account.Locked.Remove(thing);
					reply["lock_yn"] = locked ? 1 : 0;
				}
				break;
			case "growth_battlefish":
				// The fish grows by enchant_cnt levels, up to 5, from the level it has now.
				if (accountsByToken.TryGetValue(fields["access_token"] ?? string.Empty, out account))
				{
					string fish = fields["my_fish_seq"] ?? string.Empty;
					if (!account.FishLevels.TryGetValue(fish, out int level))
						foreach (JsonNode one in (JsonArray)replies["get_aquariuminfo"]["aquarium_info"]["fish_list"])
							if (one["my_fish_seq"].ToString() == fish) level = (int)one["fish_level"];
					int.TryParse(fields["enchant_cnt"], out int count);
					account.FishLevels[fish] = Math.Min(5, level + count);
					reply["fish"]["fish_level"] = account.FishLevels[fish];
				}
				break;
			case "update_user":
			case "update_tutorial_m":
				// What the account changed and the check-user reply carries back (character, nickname,
				// tutorial step) is kept for its next login.
				if (accountsByToken.TryGetValue(fields["access_token"] ?? string.Empty, out account))
				{
					var known = (JsonObject)replies["check_user"]["user_info"];
					foreach (string key in fields.AllKeys)
						if (key != null && known.ContainsKey(key))
							account.Info[key] = Value(fields[key]);
				}
				break;
		}
		return reply;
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
