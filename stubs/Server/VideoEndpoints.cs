// Stand-in for the care-site server: a second party for video calls, a seeded user whose device the server plays.
// POST video/party?user=U&action=A[&to=V] (GET video/party?user=U reads it): online, offline, call (to V), answer,
// hangup, leave, form (open or show the shared form), hideform. The party is a socket.io connection inside the
// server and speaks the app's events: call_request_sent / call_accepted / call_ended on /call_signalling, and on
// /meeting the room join, participationRequest, offer/answer (no media) and leaving, as the app's Signalling does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CareSite
{
	public partial class CareServer
	{
		const string CallNsp = "/call_signalling", MeetingNsp = "/meeting";

		class Party
		{
			public CareUser User;
			public EioClient Client;
			/// <summary>The other user of the call (username), its user id in the meeting, the meeting room.</summary>
			public string With, WithId, Room;
			public bool Ringing, Calling, Initiator, InMeeting, Linked, Asked;
			public string Status = "online";
			public string Id => User.Id.ToString();
		}

		readonly Dictionary<string, Party> _parties = new Dictionary<string, Party>(StringComparer.OrdinalIgnoreCase);

		void AddVideoRoutes()
		{
			On("GET", "video/party", c => c.Json(200, PartyState(c.Query("user"))));
			On("POST", "video/party", async c =>
			{
				var form = await c.Data() as JObject ?? new JObject();
				try { await c.Json(200, PartyAct((string)form["user"], (string)form["action"], (string)form["to"])); }
				catch (ArgumentException ex) { await c.Json(400, Errors("party", ex.Message)); }
			});
		}

		/// <summary>What the party's device shows: online, its call and its meeting.</summary>
		public JObject PartyState(string user)
		{
			Party p;
			lock (_parties) _parties.TryGetValue(user ?? "", out p);
			if (p == null) return new JObject { ["user"] = user, ["online"] = false, ["status"] = "offline" };
			lock (p) return new JObject { ["user"] = p.User.UserName, ["online"] = true, ["status"] = p.Status, ["with"] = p.With, ["room"] = p.Room, ["inMeeting"] = p.InMeeting, ["linked"] = p.Linked };
		}

		/// <summary>Acts as the party's user would on a device; throws ArgumentException for a step the party can't take.</summary>
		public JObject PartyAct(string user, string action, string to = null)
		{
			var u = State.FindUser(user ?? "") ?? throw new ArgumentException("No such user: " + user);
			Party p;
			lock (_parties) _parties.TryGetValue(u.UserName, out p);
			if (action != "online" && p == null) throw new ArgumentException(u.UserName + " is not online");
			switch (action)
			{
				case "online":
					if (p != null) break;
					p = new Party { User = u, Client = Open(new string[0]) };
					lock (_parties) _parties[u.UserName] = p;
					PartyLoop(p);
					PartySend(p, "40" + CallNsp + ",");
					PartyEmit(p, CallNsp, "subscribe", new JObject { ["username"] = u.UserName, ["isAdmin"] = u.IsAdmin, ["fullName"] = u.FullName, ["userId"] = p.Id, ["consent"] = u.Consent });
					break;
				case "offline":
					lock (_parties) _parties.Remove(u.UserName);
					Close(p.Client);
					break;
				case "call":
					var callee = State.FindUser(to ?? "") ?? throw new ArgumentException("No such user: " + to);
					lock (_eio)
						if (!Others(p.Client, CallNsp).Any(o => (string)o.Subs[CallNsp]["username"] == callee.UserName))
							throw new ArgumentException(callee.UserName + " is not online");
					lock (p)
					{
						if (p.Ringing || p.Calling || p.InMeeting) throw new ArgumentException(u.UserName + " is in a call");
						p.With = callee.UserName; p.Room = Guid.NewGuid().ToString(); p.Calling = true; p.Status = "calling " + callee.UserName;
					}
					PartyEmit(p, CallNsp, "message", new JObject { ["message"] = "call_request_sent", ["to"] = callee.UserName, ["to_fullname"] = callee.FullName, ["to_id"] = callee.Id.ToString(),
						["from"] = u.UserName, ["from_fullname"] = u.FullName, ["from_id"] = p.Id, ["meeting_id"] = p.Room });
					break;
				case "answer":
					lock (p)
					{
						if (!p.Ringing) throw new ArgumentException("No call is ringing for " + u.UserName);
						p.Ringing = false;
					}
					PartyEmit(p, CallNsp, "message", new JObject { ["message"] = "call_accepted", ["to"] = p.With, ["from"] = u.UserName, ["meeting_id"] = p.Room });
					JoinMeeting(p, false);
					break;
				case "hangup":
					lock (p)
					{
						if (!p.Ringing && !p.Calling) throw new ArgumentException("No call to hang up for " + u.UserName);
						p.Ringing = p.Calling = false; p.Status = "online";
					}
					PartyEmit(p, CallNsp, "message", new JObject { ["message"] = "call_ended", ["to"] = p.With, ["from"] = u.UserName, ["from_fullname"] = u.FullName });
					break;
				case "leave":
					if (!p.InMeeting) throw new ArgumentException(u.UserName + " is in no meeting");
					PartyEmit(p, MeetingNsp, "message", new JObject { ["leaving"] = true, ["roomid"] = p.Room, ["userid"] = p.Id, ["username"] = p.Id });
					LeaveMeeting(p, "left the meeting");
					break;
				case "form":
				case "hideform":
					if (!p.InMeeting) throw new ArgumentException(u.UserName + " is in no meeting");
					PartyEmit(p, MeetingNsp, "message", new JObject { [action == "form" ? "request_form_sharing" : "sharing_stoped"] = true, ["roomid"] = p.Room, ["userid"] = p.Id });
					break;
				default:
					throw new ArgumentException("Actions: online, offline, call, answer, hangup, leave, form, hideform");
			}
			Log?.Invoke("party " + u.UserName + ": " + action + (to != null ? " " + to : ""));
			return PartyState(u.UserName);
		}

		void PartySend(Party p, string packet)
		{
			OnPacket(p.Client, packet);
		}

		void PartyEmit(Party p, string nsp, string name, JToken data)
		{
			PartySend(p, "42" + nsp + "," + new JArray(name, data).ToString(Formatting.None));
		}

		void PartyStatus(Party p, string status)
		{
			lock (p) p.Status = status;
			Log?.Invoke("party " + p.User.UserName + ": " + status);
		}

		/// <summary>The party's device: what the server sends it, handled in order, until it goes offline.</summary>
		async void PartyLoop(Party p)
		{
			while (!p.Client.Closed)
			{
				foreach (var packet in Drain(p.Client).Where(x => x.StartsWith("42/")))
				{
					try
					{
						var comma = packet.IndexOf(',');
						var args = (JArray)ParseJson(packet.Substring(comma + 1));
						if ((string)args[0] != "message" || !(args.Last is JObject msg)) continue;
						if (packet.Substring(2, comma - 2) == CallNsp) await OnPartyCall(p, msg);
						else await OnPartyMeeting(p, msg);
					}
					catch (Exception ex)
					{
						Log?.Invoke("party " + p.User.UserName + ": " + ex.Message);
					}
				}
				await p.Client.Ready.WaitAsync(1000);
			}
		}

		async Task OnPartyCall(Party p, JObject msg)
		{
			var from = (string)msg["from"];
			switch ((string)msg["message"])
			{
				case "call_request_sent":
					lock (p)
					{
						if (p.Ringing || p.Calling || p.InMeeting) return;
						p.Ringing = true; p.With = from; p.Room = (string)msg["meeting_id"];
					}
					PartyStatus(p, "ringing: call from " + ((string)msg["from_fullname"] ?? from));
					break;
				case "call_accepted":
					lock (p)
					{
						if (!p.Calling || from != p.With) return;
						p.Calling = false;
					}
					JoinMeeting(p, true);
					// As the app's caller does: the room is published again after 3 s, for a callee that joined late.
					await Task.Delay(3000);
					if (p.InMeeting)
						PartyEmit(p, MeetingNsp, "message", new JObject { ["appId"] = BaseUrl, ["userId"] = p.Id, ["roomId"] = p.Room, ["userName"] = p.Id, ["isPublished"] = true });
					break;
				case "call_ended":
					lock (p)
					{
						if (from != p.With || p.InMeeting) return;
						p.Ringing = p.Calling = false;
					}
					PartyStatus(p, "online (" + from + " ended the call)");
					break;
			}
		}

		void JoinMeeting(Party p, bool initiator)
		{
			lock (p) { p.InMeeting = true; p.Initiator = initiator; p.Linked = p.Asked = false; p.WithId = null; }
			PartySend(p, "40" + MeetingNsp + ",");
			PartyEmit(p, MeetingNsp, "message", new JObject { ["broadcaster"] = true, ["roomid"] = p.Room, ["userid"] = p.Id, ["username"] = p.Id, ["appid"] = BaseUrl,
				["conference"] = initiator, ["startingBroadcasting"] = initiator });
			PartyStatus(p, "in meeting with " + p.With + (initiator ? " (waiting for " + p.With + " to join)" : ""));
		}

		void LeaveMeeting(Party p, string why)
		{
			lock (p) { p.InMeeting = p.Linked = false; }
			PartySend(p, "41" + MeetingNsp + ",");
			PartyStatus(p, "online (" + why + ")");
		}

		async Task OnPartyMeeting(Party p, JObject msg)
		{
			var from = (string)msg["userid"];
			if (!p.InMeeting || from == p.Id) return;
			if ((bool?)msg["leaving"] == true)
				LeaveMeeting(p, p.With + " left the meeting");
			else if ((bool?)msg["broadcasting"] == true && !p.Initiator && !p.Asked && (string)msg["roomid"] == p.Room)
			{
				p.Asked = true;
				// the time a device takes to open its video screen before it asks to join
				await Task.Delay(1000);
				PartyEmit(p, MeetingNsp, "message", new JObject { ["participationRequest"] = true, ["to"] = from, ["appid"] = BaseUrl, ["userid"] = p.Id, ["roomid"] = p.Room, ["username"] = p.Id });
			}
			else if ((bool?)msg["participationRequest"] == true && (string)msg["to"] == p.Id)
				PartyEmit(p, MeetingNsp, "message", new JObject { ["sdp"] = new JObject { ["sdp"] = "v=0\r\n", ["type"] = "offer" }, ["to"] = from, ["userid"] = p.Id });
			else if (msg["sdp"] is JObject sdp && (string)msg["to"] == p.Id)
			{
				if ((string)sdp["type"] == "offer")
					PartyEmit(p, MeetingNsp, "message", new JObject { ["sdp"] = new JObject { ["sdp"] = "v=0\r\n", ["type"] = "answer" }, ["to"] = from, ["userid"] = p.Id });
				lock (p) { p.Linked = true; p.WithId = from; }
				PartyStatus(p, "in meeting with " + p.With + " (offer and answer traded)");
			}
		}
	}
}
