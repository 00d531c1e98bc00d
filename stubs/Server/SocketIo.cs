// Stand-in for the care-site server: socket.io (Engine.IO v3, polling and websocket) for call signalling and meetings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CareSite
{
	public partial class CareServer
	{
		/// <summary>One Engine.IO connection: its outgoing packets, its websocket once upgraded, and per namespace what it said it is.</summary>
		class EioClient
		{
			public string Sid;
			public readonly Queue<string> Out = new Queue<string>();
			public readonly SemaphoreSlim Ready = new SemaphoreSlim(0);
			public WebSocket Ws;
			public volatile bool Upgraded, Closed;
			/// <summary>Namespace -> the client's subscription (/call_signalling) or room membership (/meeting, /screen_sharing).</summary>
			public readonly Dictionary<string, JObject> Subs = new Dictionary<string, JObject>();
			public readonly HashSet<string> Nsps = new HashSet<string>();
		}

		readonly Dictionary<string, EioClient> _eio = new Dictionary<string, EioClient>();

		async Task EngineIo(Call c)
		{
			var transport = c.Query("transport");
			var sid = c.Query("sid");
			EioClient client = null;
			if (sid != null)
				lock (_eio) _eio.TryGetValue(sid, out client);
			if (sid != null && client == null)
			{
				await c.Send(400, "application/json", Encoding.UTF8.GetBytes("{\"code\":1,\"message\":\"Session ID unknown\"}"));
				return;
			}
			if (transport == "websocket" && c.Http.WebSockets.IsWebSocketRequest)
			{
				await WebSocketLoop(c, client);
				return;
			}
			if (client == null)
			{
				client = Open(new[] { "websocket" });
				await c.Send(200, "text/plain; charset=UTF-8", Encoding.UTF8.GetBytes(Payload(Drain(client))));
			}
			else if (c.Http.Request.Method == "POST")
			{
				foreach (var packet in ReadPayload(await c.Bytes()))
					OnPacket(client, packet);
				await c.Send(200, "text/html", Encoding.UTF8.GetBytes("ok"));
			}
			else
			{
				var packets = new List<string>();
				// An empty poll ends here after about 25 one-second waits with a noop packet,
				// whereas engine.io keeps a poll open until it has a packet to send, the transport
				// upgrades or the connection closes.
				for (int waited = 0; waited < 25 && packets.Count == 0 && !client.Upgraded && !client.Closed; waited++)
					if (!(packets = Drain(client)).Any())
						await client.Ready.WaitAsync(1000);
				if (packets.Count == 0) packets = Drain(client);
				await c.Send(200, "text/plain; charset=UTF-8", Encoding.UTF8.GetBytes(Payload(packets.Count == 0 ? new List<string> { "6" } : packets)));
			}
		}

		EioClient Open(string[] upgrades)
		{
			var client = new EioClient { Sid = Guid.NewGuid().ToString("N") };
			lock (_eio) _eio[client.Sid] = client;
			Send(client, "0" + JsonConvert.SerializeObject(new { sid = client.Sid, upgrades, pingInterval = 25000, pingTimeout = 60000 }));
			Send(client, "40");
			return client;
		}

		/// <summary>A polling POST: text "len:packet..." or binary (type byte, length digits, 0xFF, UTF-8 packet).</summary>
		static List<string> ReadPayload(byte[] body)
		{
			var packets = new List<string>();
			// Both packet kinds of a binary payload are decoded as UTF-8 text here, while
			// engine.io-parser delivers a packet whose type byte is 1 as raw binary data.
			var binary = body.Length > 0 && body[0] <= 1;
			var text = binary ? null : Encoding.UTF8.GetString(body);
			for (int i = 0; i < (binary ? body.Length : text.Length);)
			{
				int len = 0;
				if (binary)
				{
					for (i++; body[i] != 0xFF; i++) len = len * 10 + body[i];
					packets.Add(Encoding.UTF8.GetString(body, i + 1, len));
					i += 1 + len;
				}
				else
				{
					var colon = text.IndexOf(':', i);
					len = int.Parse(text.Substring(i, colon - i));
					packets.Add(text.Substring(colon + 1, len));
					i = colon + 1 + len;
				}
			}
			return packets;
		}

		static string Payload(IEnumerable<string> packets)
		{
			return string.Concat(packets.Select(p => p.Length + ":" + p));
		}

		static List<string> Drain(EioClient client)
		{
			lock (client.Out)
			{
				var all = client.Out.ToList();
				client.Out.Clear();
				return all;
			}
		}

		static void Send(EioClient client, string packet)
		{
			lock (client.Out) client.Out.Enqueue(packet);
			client.Ready.Release();
		}

		async Task WebSocketLoop(Call c, EioClient client)
		{
			var ws = await c.Http.WebSockets.AcceptWebSocketAsync();
			var upgrading = client != null;
			client = client ?? Open(new string[0]);
			client.Ws = ws;
			Task writer = null;
			if (!upgrading) writer = WriterLoop(client);
			var buffer = new byte[16384];
			try
			{
				while (ws.State == WebSocketState.Open && !client.Closed)
				{
					var text = new StringBuilder();
					WebSocketReceiveResult r;
					do
					{
						r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
						text.Append(Encoding.UTF8.GetString(buffer, 0, r.Count));
					} while (!r.EndOfMessage && r.MessageType != WebSocketMessageType.Close);
					if (r.MessageType == WebSocketMessageType.Close) break;
					var packet = text.ToString();
					if (packet == "2probe")
					{
						await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes("3probe")), WebSocketMessageType.Text, true, CancellationToken.None);
						// as engine.io does while a client upgrades: noops end its polls, so it can pause polling and upgrade now
						// rather than after a poll's whole wait
						var probed = client;
						_ = Task.Run(async () =>
						{
							for (int i = 0; i < 100 && !probed.Upgraded && !probed.Closed; i++, await Task.Delay(100))
							{
								bool idle;
								lock (probed.Out) idle = probed.Out.Count == 0;
								if (idle) Send(probed, "6");
							}
						});
					}
					else if (packet == "5")
					{
						client.Upgraded = true;
						client.Ready.Release();
						writer = WriterLoop(client);
					}
					else
						OnPacket(client, packet);
				}
			}
			catch (WebSocketException) { }
			Close(client);
			if (writer != null) await writer;
		}

		static async Task WriterLoop(EioClient client)
		{
			try
			{
				while (!client.Closed && client.Ws.State == WebSocketState.Open)
				{
					foreach (var p in Drain(client))
						await client.Ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(p)), WebSocketMessageType.Text, true, CancellationToken.None);
					await client.Ready.WaitAsync(1000);
				}
			}
			catch (WebSocketException) { }
		}

		void OnPacket(EioClient client, string packet)
		{
			if (packet.Length == 0) return;
			if (packet[0] == '2') Send(client, "3" + packet.Substring(1));
			else if (packet[0] == '1') Close(client);
			else if (packet[0] == '4' && packet.Length > 1) OnSocketIo(client, packet.Substring(1));
		}

		/// <summary>
		/// A connection ends here only on a close packet, a websocket close or a websocket error;
		/// unlike engine.io, a client whose pings stop is never dropped after pingTimeout.
		/// </summary>
		void Close(EioClient client)
		{
			if (client.Closed) return;
			client.Closed = true;
			client.Ready.Release();
			List<string> nsps;
			lock (_eio) { _eio.Remove(client.Sid); nsps = client.Nsps.ToList(); }
			foreach (var nsp in nsps) Leave(client, nsp);
		}

		// A socket.io packet: type, optional "/namespace,", optional ack id, JSON data.
		void OnSocketIo(EioClient client, string s)
		{
			int i = 1;
			var nsp = "/";
			if (s.Length > 1 && s[1] == '/')
			{
				var comma = s.IndexOf(',');
				nsp = comma < 0 ? s.Substring(1) : s.Substring(1, comma - 1);
				i = comma < 0 ? s.Length : comma + 1;
			}
			while (i < s.Length && char.IsDigit(s[i])) i++;
			// Only connect, disconnect and event packets are acted on; a binary event (type 5),
			// which socket.io rebuilds from its attachments, is ignored here.
			if (s[0] == '0')
			{
				// Any namespace is accepted here, while socket.io answers a connect to a namespace
				// the server does not define with an "Invalid namespace" error packet.
				lock (_eio) client.Nsps.Add(nsp);
				Send(client, "40" + (nsp == "/" ? "" : nsp + ","));
			}
			else if (s[0] == '1')
				Leave(client, nsp);
			else if (s[0] == '2' && i < s.Length)
			{
				// Events are handled here even on a namespace this connection never connected to,
				// which socket.io would drop.
				var args = (JArray)ParseJson(s.Substring(i));
				var data = args.Count > 1 ? args[1] : null;
				State.Record("Socket" + nsp, (string)args[0], null, data);
				lock (_eio)
				{
					if (nsp == "/call_signalling") OnCallSignalling(client, nsp, (string)args[0], data);
					else if ((string)args[0] == "message") OnMeeting(client, nsp, data);
				}
			}
		}

		void Emit(EioClient client, string nsp, string name, JToken data)
		{
			var args = data == null ? new JArray(name) : new JArray(name, data);
			Send(client, "42" + (nsp == "/" ? "" : nsp + ",") + args.ToString(Formatting.None));
		}

		/// <summary>The other live connections on a namespace that have said who they are there.</summary>
		List<EioClient> Others(EioClient client, string nsp)
		{
			return _eio.Values.Where(o => o != client && !o.Closed && o.Nsps.Contains(nsp) && o.Subs.ContainsKey(nsp)).ToList();
		}

		/// <summary>Tells this connection who else is online on the namespace (each one's subscribe data).</summary>
		void SendOnlineList(EioClient client, string nsp)
		{
			Emit(client, nsp, "online_user_list", new JArray(Others(client, nsp).Select(o => o.Subs[nsp].DeepClone())));
		}

		// Presence and call routing: subscribe (answered with the online list), online/admin lists, pong, and "message" to the user named in "to".
		void OnCallSignalling(EioClient client, string nsp, string name, JToken data)
		{
			JObject sub;
			client.Subs.TryGetValue(nsp, out sub);
			if (name == "subscribe" && data is JObject)
			{
				var me = (JObject)data.DeepClone();
				int id;
				me["userId"] = int.TryParse((string)me["userId"], out id) ? id : 0;
				me["lastPongTime"] = DateTimeOffset.Now.ToUnixTimeMilliseconds();
				client.Subs[nsp] = me;
				foreach (var o in Others(client, nsp)) Emit(o, nsp, "user_subscribed", me["username"]);
				SendOnlineList(client, nsp);
			}
			else if (name == "get_online_user_list")
				SendOnlineList(client, nsp);
			else if (name == "get_admin_list")
				Emit(client, nsp, "admin_list", new JArray(Others(client, nsp).Where(o => (bool?)o.Subs[nsp]["isAdmin"] == true).Select(o => o.Subs[nsp]["username"])));
			else if (name == "pong" && sub != null)
				sub["lastPongTime"] = DateTimeOffset.Now.ToUnixTimeMilliseconds();
			else if (name == "message")
			{
				var msg = data?.Type == JTokenType.String ? ParseJson((string)data) : data;
				foreach (var o in Others(client, nsp).Where(o => (string)o.Subs[nsp]["username"] == (string)msg?["to"]))
					Emit(o, nsp, "message", msg);
			}
		}

		// Meetings and screen sharing: relay to the room (or to "to" in it); a broadcaster's join tells the others it broadcasts.
		void OnMeeting(EioClient client, string nsp, JToken data)
		{
			JToken msg = data;
			try { if (data?.Type == JTokenType.String) msg = ParseJson((string)data); }
			catch (JsonReaderException) { }
			var obj = msg as JObject;
			if (obj == null) return;
			var room = (string)(obj["roomid"] ?? obj["roomId"]);
			var user = (string)(obj["userid"] ?? obj["userId"]);
			JObject me;
			if (!client.Subs.TryGetValue(nsp, out me) && room != null)
				client.Subs[nsp] = me = new JObject { ["roomid"] = room, ["userid"] = user };
			if (me == null) return;
			var others = Others(client, nsp).Where(o => (string)o.Subs[nsp]["roomid"] == (string)me["roomid"]).ToList();
			var to = (string)obj["to"];
			foreach (var o in others.Where(o => to == null || (string)o.Subs[nsp]["userid"] == to))
				Emit(o, nsp, "message", obj);
			var announces = (bool?)obj["broadcaster"] == true && ((bool?)obj["conference"] == true || (bool?)obj["startingBroadcasting"] == true)
				|| (bool?)obj["isPublished"] == true;
			if (announces)
				foreach (var o in others)
					Emit(o, nsp, "message", new JObject { ["broadcasting"] = true, ["roomid"] = me["roomid"], ["userid"] = me["userid"] });
			if ((bool?)obj["leaving"] == true)
				client.Subs.Remove(nsp);
		}

		void Leave(EioClient client, string nsp)
		{
			lock (_eio)
			{
				JObject sub;
				client.Nsps.Remove(nsp);
				if (!client.Subs.TryGetValue(nsp, out sub)) return;
				client.Subs.Remove(nsp);
				if (nsp == "/call_signalling")
					foreach (var o in Others(client, nsp)) Emit(o, nsp, "user_unsubscribed", sub["username"]);
			}
		}
	}
}
