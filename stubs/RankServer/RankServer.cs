// Stand-in for the game's ranking server (squarestack.php): entries kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class RankServer {
	class Entry {
		public string id;
		public string name;
		public int height;
		public string nice;
		public string themeIndex;
		public string squareStackRank;
	}

	readonly int port;
	readonly object gate = new object();
	readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
	readonly List<string> order = new List<string>();
	int nextId = 1;
	HttpListener listener;
	Thread thread;

	public RankServer(int port) {
		this.port = port;
	}

	public void Start() {
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		thread = new Thread(Loop);
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop() {
		if (listener == null) {
			return;
		}
		listener.Stop();
		listener.Close();
		thread.Join();
		listener = null;
		thread = null;
	}

	void Loop() {
		HttpListener l = listener;
		while (true) {
			HttpListenerContext context;
			try {
				context = l.GetContext();
			} catch (Exception) {
				return; // listener stopped
			}
			try {
				Handle(context);
			} catch (Exception) {
				try {
					Answer(context.Response, 500, null);
				} catch (Exception) {
				}
			}
		}
	}

	void Handle(HttpListenerContext context) {
		string body;
		using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) {
			body = reader.ReadToEnd();
		}
		Dictionary<string, string> form = ParseForm(body);
		if (Field(form, "hash") != "hashcode") {
			Answer(context.Response, 403, null);
			return;
		}
		switch (Field(form, "method")) {
			case "GetNewID":
				int id;
				lock (gate) {
					id = nextId++;
				}
				Answer(context.Response, 200, id.ToString());
				break;
			case "UpdateAndGetAllRank":
				UpdateAndGetAllRank(context.Response, form);
				break;
			case "GetOneCreation":
				GetOneCreation(context.Response, Field(form, "id"));
				break;
			default:
				Answer(context.Response, 400, null);
				break;
		}
	}

	void UpdateAndGetAllRank(HttpListenerResponse response, Dictionary<string, string> form) {
		int height;
		if (!int.TryParse(Field(form, "height"), out height)) {
			Answer(response, 400, null);
			return;
		}
		string[] theme = Field(form, "theme").Split('|');
		Entry entry = new Entry();
		entry.id = Field(form, "id");
		entry.name = Field(form, "name");
		entry.height = height;
		entry.nice = theme[0];
		entry.themeIndex = theme.Length > 1 ? theme[1] : "";
		entry.squareStackRank = Field(form, "squareStackRank");
		StringBuilder text = new StringBuilder();
		lock (gate) {
			if (!entries.ContainsKey(entry.id)) {
				order.Add(entry.id);
			}
			entries[entry.id] = entry;
			// OrderByDescending is stable: ties keep the stored order
			foreach (Entry e in order.Select(id => entries[id]).OrderByDescending(e => e.height)) {
				text.Append(e.id).Append('|').Append(e.name).Append('|').Append(e.height).Append('|').Append(e.nice).Append('+');
			}
		}
		Answer(response, 200, text.ToString());
	}

	void GetOneCreation(HttpListenerResponse response, string id) {
		Entry e;
		lock (gate) {
			entries.TryGetValue(id, out e);
		}
		if (e == null) {
			Answer(response, 404, null);
			return;
		}
		Answer(response, 200, e.id + "|" + e.name + "|" + e.height + "|" + e.nice + "|" + e.themeIndex + "|" + e.squareStackRank);
	}

	static Dictionary<string, string> ParseForm(string body) {
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? "" : pair.Substring(eq + 1);
			form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
		}
		return form;
	}

	static string Field(Dictionary<string, string> form, string key) {
		string value;
		return form.TryGetValue(key, out value) ? value : "";
	}

	static void Answer(HttpListenerResponse response, int status, string text) {
		response.StatusCode = status;
		byte[] data = text == null ? new byte[0] : Encoding.UTF8.GetBytes(text);
		if (text != null) {
			response.ContentType = "text/plain; charset=utf-8";
		}
		response.ContentLength64 = data.Length;
		response.OutputStream.Write(data, 0, data.Length);
		response.Close();
	}

	public static void Main(string[] args) {
		int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
		RankServer server = new RankServer(port);
		server.Start();
		Console.WriteLine("RankServer listening on http://127.0.0.1:" + port + "/squarestack.php");
		Thread.Sleep(Timeout.Infinite);
	}
}
