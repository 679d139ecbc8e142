// Stand-in for the game's web services (community, pots, quests, counters, news, print shop), reached through HTTP_PROXY.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Servers
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string data = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("POTTERY_SERVER_DATA") ?? "server-data";
			int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
			WebServices server = new WebServices { Out = Console.Out };
			server.Start(data, port);
			Console.WriteLine("listening on " + port);
			Thread.Sleep(Timeout.Infinite);
		}
	}

	/// <summary>
	/// One HTTP server for every address the game calls. Requests arrive in proxy form, so the
	/// original host is in the request URL; state lives in files under the data folder.
	/// </summary>
	public class WebServices
	{
		public readonly List<string> Log = new List<string>();
		public TextWriter Out;
		HttpListener listener;
		string data;
		readonly object gate = new object();

		class Reply
		{
			public int Status = 200;
			public string Type = "text/plain";
			public byte[] Body;
		}

		class Part
		{
			public string FileName;
			public byte[] Data;
			public string Text { get { return Encoding.UTF8.GetString(Data); } }
		}

		public void Start(string dataDir, int port)
		{
			data = Path.GetFullPath(dataDir);
			Seed();
			listener = new HttpListener();
			listener.Prefixes.Add("http://*:" + port + "/");
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		void Accept()
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); } catch { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(c));
			}
		}

		void Serve(HttpListenerContext c)
		{
			HttpListenerRequest req = c.Request;
			string host = req.Url.Host.ToLowerInvariant(), path = req.Url.AbsolutePath;
			Reply r;
			try
			{
				MemoryStream body = new MemoryStream();
				req.InputStream.CopyTo(body);
				r = Route(req.HttpMethod, host, path, ParseForm(req.ContentType, body.ToArray()));
			}
			catch (Exception e)
			{
				r = Text(e.Message, 500);
			}
			string line = req.HttpMethod + " " + host + path + " -> " + r.Status;
			lock (Log) Log.Add(line);
			if (Out != null) Out.WriteLine(line);
			try
			{
				c.Response.StatusCode = r.Status;
				c.Response.ContentType = r.Type;
				c.Response.ContentLength64 = r.Body.Length;
				c.Response.OutputStream.Write(r.Body, 0, r.Body.Length);
				c.Response.Close();
			}
			catch (Exception) { }
		}

		Reply Route(string method, string host, string path, Dictionary<string, Part> form)
		{
			string[] seg = path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
			bool get = method == "GET";
			switch (host)
			{
			case "pots.example":
			case "www.clayshop.example":
			case "www.pottery.example":
				if (get && seg.Length == 4 && seg[0] == "public" && seg[1] == "pots")
					return FileReply(Path.Combine(data, "public", "pots", seg[2], seg[3]), seg[2], seg[3]);
				if (host == "www.pottery.example" && seg.Length == 6 && path.StartsWith("/counters/raise/counter/") && seg[4] == "key")
					return Text(Count(seg[3], 1).ToString());
				break;
			case "www.community.example":
				if (!get && path == "/user/add-pot")
					return AddPot(form);
				break;
			case "quests.example":
				int day;
				if (get && seg.Length == 2 && seg[0] == "getquest" && int.TryParse(seg[1], out day))
					return Quest(day);
				if (get && seg.Length == 2 && seg[0] == "getcounter")
					return Text(Count(seg[1], 0).ToString());
				if (!get && path == "/messagereceiver/" && form.ContainsKey("key"))
					return Text(Count(form["key"].Text, 1).ToString());
				break;
			case "news.example":
				if (get && seg.Length == 2 && seg[0] == "pottery")
					return FileReply(Path.Combine(data, "news", seg[1]), seg[1]);
				break;
			case "www.sculpteo.com":
				if (!get && path == "/en/upload_design/a/3D/")
					return form.ContainsKey("file") ? StoreUpload(form["file"].Data) : Errors("no file");
				if (!get && path == "/en/api/design/3D/price_by_uuid/")
					return Price(form);
				break;
			case "www.shop.example":
				if (!get && path == "/Upload/upload_sculpteo.php")
					return StoreUpload(Zip(form));
				break;
			}
			return Text("not found", 404);
		}

		// ---- community and pots ----

		Reply AddPot(Dictionary<string, Part> form)
		{
			if (!form.ContainsKey("potdata") || !form.ContainsKey("pot"))
				return Text("pot and potdata are needed", 400);
			string user = form.ContainsKey("facebook_id") ? form["facebook_id"].Text : "";
			if (!Safe(user))
				user = "guest";
			lock (gate)
			{
				string dir = Path.Combine(data, "public", "pots", user);
				Directory.CreateDirectory(dir);
				long n = 1 + Directory.GetFiles(dir, "*.xml").Select(f => { long v; return long.TryParse(Path.GetFileNameWithoutExtension(f), out v) ? v : 0; }).DefaultIfEmpty(0).Max();
				File.WriteAllBytes(Path.Combine(dir, n + ".xml"), form["potdata"].Data);
				File.WriteAllBytes(Path.Combine(dir, user + "-" + n + "-256.jpg"), form["pot"].Data);
				return Text("OK");
			}
		}

		Reply Quest(int day)
		{
			List<string[]> pots;
			lock (gate)
				pots = Directory.GetFiles(Path.Combine(data, "public", "pots"), "*.xml", SearchOption.AllDirectories)
					.Select(f => new[] { Path.GetFileName(Path.GetDirectoryName(f)), Path.GetFileNameWithoutExtension(f) })
					.OrderBy(p => p[0], StringComparer.Ordinal).ThenBy(p => p[1].PadLeft(20, '0'), StringComparer.Ordinal).ToList();
			if (pots.Count == 0)
				return Text("no pots", 404);
			string[] pot = pots[(day % pots.Count + pots.Count) % pots.Count];
			return Json("{\"p1\":\"" + pot[0] + "\",\"p2\":\"" + pot[1] + "\"}");
		}

		// ---- counters: one "id<TAB>count" line per counter in counters.txt ----

		int Count(string id, int add)
		{
			id = id.Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' ');
			lock (gate)
			{
				string file = Path.Combine(data, "counters.txt");
				Dictionary<string, int> counts = new Dictionary<string, int>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] kv = line.Split('\t');
						if (kv.Length == 2)
							counts[kv[0]] = int.Parse(kv[1]);
					}
				int value;
				counts.TryGetValue(id, out value);
				if (add != 0)
				{
					counts[id] = value += add;
					File.WriteAllLines(file, counts.Select(kv => kv.Key + "\t" + kv.Value));
				}
				return value;
			}
		}

		// ---- print service: uploads are zips stored as uploads/<uuid>.zip ----

		Reply StoreUpload(byte[] zip)
		{
			try
			{
				using (ZipArchive a = new ZipArchive(new MemoryStream(zip)))
					if (!a.Entries.Any(e => e.Name.EndsWith(".obj", StringComparison.OrdinalIgnoreCase)))
						return Errors("no model in the upload");
			}
			catch (InvalidDataException)
			{
				return Errors("the upload is not a zip");
			}
			string uuid = Guid.NewGuid().ToString("N");
			lock (gate)
			{
				Directory.CreateDirectory(Path.Combine(data, "uploads"));
				File.WriteAllBytes(Path.Combine(data, "uploads", uuid + ".zip"), zip);
			}
			return Json("{\"uuid\":\"" + uuid + "\"}");
		}

		static byte[] Zip(Dictionary<string, Part> form)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive a = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (Part p in form.Values.Where(p => p.FileName != null))
					using (Stream s = a.CreateEntry(Path.GetFileName(p.FileName)).Open())
						s.Write(p.Data, 0, p.Data.Length);
			return ms.ToArray();
		}

		/// <summary>
		/// 5 EUR plus 0.25 EUR per cubic cm of the model's bounding box (OBJ units are cm) at the
		/// posted scale, e.g. a 4x4x4 box at scale 1 costs 21.
		/// </summary>
		Reply Price(Dictionary<string, Part> form)
		{
			string uuid = form.ContainsKey("uuid") ? form["uuid"].Text : "";
			string file = Path.Combine(data, "uploads", uuid + ".zip");
			if (!Safe(uuid) || !File.Exists(file))
				return Json("{\"errors\":[\"unknown uuid\"]}", 404);
			double scale;
			if (!form.ContainsKey("scale") || !double.TryParse(form["scale"].Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out scale))
				scale = 1;
			double[] min = { double.MaxValue, double.MaxValue, double.MaxValue }, max = { double.MinValue, double.MinValue, double.MinValue };
			using (ZipArchive a = ZipFile.OpenRead(file))
			using (StreamReader r = new StreamReader(a.Entries.First(e => e.Name.EndsWith(".obj", StringComparison.OrdinalIgnoreCase)).Open()))
				for (string line; (line = r.ReadLine()) != null; )
				{
					string[] v = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (v.Length < 4 || v[0] != "v")
						continue;
					for (int i = 0; i < 3; i++)
					{
						double x = double.Parse(v[i + 1], CultureInfo.InvariantCulture);
						min[i] = Math.Min(min[i], x);
						max[i] = Math.Max(max[i], x);
					}
				}
			double volume = 1;
			for (int i = 0; i < 3; i++)
				volume *= max[i] > min[i] ? (max[i] - min[i]) * scale : 0;
			string cost = Math.Round(5 + 0.25 * volume, 2).ToString("0.00", CultureInfo.InvariantCulture);
			return Json("{\"body\":{\"price\":{\"total_cost_raw\":" + cost + "},\"currency\":\"EUR\"}}");
		}

		// ---- helpers ----

		static bool Safe(string name)
		{
			return Regex.IsMatch(name, "^[A-Za-z0-9_:-][A-Za-z0-9_.:-]*$");
		}

		Reply FileReply(string file, params string[] names)
		{
			if (!names.All(Safe))
				return Text("not found", 404);
			lock (gate)
				if (!File.Exists(file))
					return Text("not found", 404);
				else
					return new Reply { Type = file.EndsWith(".png") ? "image/png" : file.EndsWith(".jpg") ? "image/jpeg" : file.EndsWith(".xml") ? "text/xml" : "text/plain", Body = File.ReadAllBytes(file) };
		}

		static Reply Text(string s, int status = 200)
		{
			return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(s) };
		}

		static Reply Json(string s, int status = 200)
		{
			return new Reply { Status = status, Type = "application/json", Body = Encoding.UTF8.GetBytes(s) };
		}

		static Reply Errors(string message)
		{
			return Json("{\"errors\":[\"" + message + "\"]}");
		}

		/// <summary>The multipart parts of a request body (WWWForm's only encoding), by field name.</summary>
		static Dictionary<string, Part> ParseForm(string contentType, byte[] body)
		{
			Dictionary<string, Part> form = new Dictionary<string, Part>();
			Match m = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?");
			if (!m.Success)
				return form;
			byte[] sep = Encoding.ASCII.GetBytes("\r\n--" + m.Groups[1].Value);
			byte[] crlf2 = Encoding.ASCII.GetBytes("\r\n\r\n");
			int pos = Find(body, sep.Skip(2).ToArray(), 0) - 2;
			while (pos >= -2)
			{
				int start = pos + sep.Length + 2, head = Find(body, crlf2, start), next = Find(body, sep, start);
				if (head < 0 || next < 0 || head > next)
					break;
				string headers = Encoding.UTF8.GetString(body, start, head - start);
				Match name = Regex.Match(headers, "[; ]name=\"?([^\";\r\n]*)"), file = Regex.Match(headers, "filename=\"?([^\";\r\n]*)");
				form[name.Groups[1].Value] = new Part { FileName = file.Success ? file.Groups[1].Value : null, Data = body[(head + 4)..next] };
				pos = next;
			}
			return form;
		}

		static int Find(byte[] data, byte[] what, int from)
		{
			if (from < 0 || from > data.Length)
				return -1;
			int i = data.AsSpan(from).IndexOf(what);
			return i < 0 ? -1 : i + from;
		}

		// ---- fresh data folder: one seed pot, the news files ----

		void Seed()
		{
			string pots = Path.Combine(data, "public", "pots");
			if (!Directory.Exists(pots))
			{
				string dir = Path.Combine(pots, "24862");
				Directory.CreateDirectory(dir);
				File.WriteAllText(Path.Combine(dir, "331219.xml"), SeedPot());
				File.WriteAllBytes(Path.Combine(dir, "24862-331219-256.jpg"), Png(256, 256, (x, y) =>
					y > 40 && y < 220 && Math.Abs(x - 128) < 50 + 35 * Math.Sin((y - 40) * Math.PI / 180) ? 0xB0683Cu : 0xF0E8D8u));
			}
			string news = Path.Combine(data, "news");
			if (!Directory.Exists(news))
			{
				Directory.CreateDirectory(news);
				File.WriteAllBytes(Path.Combine(news, "news.png"), Png(256, 64, (x, y) => (uint)(0x2040A0 + (x / 2 << 8))));
				File.WriteAllText(Path.Combine(news, "version.txt"), "1");
				File.WriteAllText(Path.Combine(news, "link.txt"), "http://www.pottery.example/news");
			}
		}

		/// <summary>A DzbanekSave in XmlSerializer form: plain clay 11, ornament 1000, no patterns.</summary>
		static string SeedPot()
		{
			StringBuilder s = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n");
			s.Append("<DzbanekSave xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\n");
			s.Append("  <guid_name>00000000-0000-0000-0000-000000331219</guid_name>\n  <glinka_id>11</glinka_id>\n  <ornament_id>1000</ornament_id>\n  <height>0.6</height>\n  <save_farby>\n");
			for (int i = 0; i < 32; i++)
				s.Append("    <Color><r>1</r><g>1</g><b>1</b><a>1</a></Color>\n");
			s.Append("  </save_farby>\n  <save_wzorkow>\n");
			for (int i = 0; i < 32; i++)
				s.Append("    <PasekWzorkow><material_id>-1</material_id><pasek_y>0</pasek_y></PasekWzorkow>\n");
			s.Append("  </save_wzorkow>\n  <Skale>\n");
			for (int i = 0; i < 7; i++)
				s.Append("    <Vector3><x>1</x><y>1</y><z>1</z></Vector3>\n");
			s.Append("  </Skale>\n  <save_id>0</save_id>\n  <bump_id>0</bump_id>\n  <version>1</version>\n</DzbanekSave>\n");
			return s.ToString();
		}

		/// <summary>An RGB PNG; pixel(x, y) gives 0xRRGGBB.</summary>
		static byte[] Png(int w, int h, Func<int, int, uint> pixel)
		{
			byte[] rgb = new byte[w * h * 3];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					uint c = pixel(x, y);
					int i = (y * w + x) * 3;
					rgb[i] = (byte)(c >> 16);
					rgb[i + 1] = (byte)(c >> 8);
					rgb[i + 2] = (byte)c;
				}
			MemoryStream png = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(rgb, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, png);
			return png.ToArray();
		}
	}
}
