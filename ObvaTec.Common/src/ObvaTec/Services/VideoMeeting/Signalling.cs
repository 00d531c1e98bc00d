/*
 * Keeps one shared signalling hub that connects to three socket namespaces on the domain server:
 * call signalling for presence and ringing, meeting for room membership and peer negotiation, and
 * screen sharing for a second set of peer links. InitSignalling must run before Start, because
 * Start needs the stored service to create socket managers. An accepted call runs Init and then
 * StartMeeting, which open the meeting sockets and announce the user in the room. Offers and
 * candidates pass between the sockets and the attached IConference, and an "_SS" suffix on a peer
 * id selects the screen-sharing socket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common;
using ObvaTec.Common.Messages;
using ObvaTec.Common.Model.VideoMeeting;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.VideoMeeting;
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using ObvaTec.Common.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Services.VideoMeeting
{
    /// <summary>
    /// Derives from MvxNavigatingObject so it can call ShowViewModel and ChangePresentation, which
    /// open the video view and show or close the call prompt.
    /// </summary>
    public class Signalling
        : MvxNavigatingObject
    {
		/// <summary>
		/// Set by Attach and cleared by Detach; incoming sdp and candidates are handed to it, and
		/// its events feed SendOfferAnswer and SendCandidate.
		/// </summary>
		private IConference _conference;

		/// <summary>
		/// The call-signalling socket stays open across calls, while the meeting and screen-sharing
		/// sockets are opened by StartMeeting and closed by HangUp.
		/// </summary>
		private ISocket _socketMeeting;
		private ISocket _socketCallsignaling;
		private ISocket _socketScreenSharing;

		/// <summary>
		/// Each socket comes from its own manager instance, so each of the three namespaces gets
		/// its own connection.
		/// </summary>
		private IManager _manager;
		private IManager _managerMeeting;
		private IManager _managerScreenSharing;

		private IVideoMeetingService _videoMeetingService;

		private readonly IMvxMessenger _messenger;

		private string _userId;
		private string _username;
        private string _userFullname;
		private bool _isAdmin;
        private int _consent;

		private string _meetingId;
		private string _appId;
		/// <summary>
		/// These two flags stop the user from asking the same broadcaster to join more than once;
		/// Init resets the meeting flag, and a startingBroadcasting message resets the
		/// screen-sharing one.
		/// </summary>
		private bool _sentParticipationRequest;
		private bool _sentParticipationRequestSS;
		/// <summary>
		/// Room that a callee expects to join; while it is empty, Onmeeting accepts a broadcast
		/// from any room.
		/// </summary>
		private string _joinRoom;
		/// <summary>
		/// Set on the first matching broadcast so that Meet runs only once per meeting, and set on
		/// the first share seen for screen sharing.
		/// </summary>
		private bool _detectedRoom;
        private bool _detectedRoomSS;
		/// <summary>
		/// True on the caller side after Init(true); a broadcaster ignores other broadcasts and
		/// conferencing messages in Onmeeting and Onmessage.
		/// </summary>
		private bool _isbroadcaster;
        /// <summary>
        /// Guards StartMeeting against running twice and keeps incoming call requests from ringing
        /// while a meeting is on.
        /// </summary>
        private bool _userInMeeting;
		/// <summary>
		/// True once the shared-form page has been opened; a later request only shows it again, and
		/// HangUp sends the closing request.
		/// </summary>
		private bool _userInFormSharing;

		private string _language;

		/// <summary>
		/// Peer user ids linked in the current meeting; Onuserleft leaves the meeting once the list
		/// is empty.
		/// </summary>
		private List<string> _participantsIds;

		/// <summary>
		/// Replaced as a whole on every online_user_list message rather than edited in place.
		/// </summary>
		private List<OnlineUser> _onlineUsers = new List<OnlineUser>();

		private IVideoMeetingApp _app;

		/// <summary>
		/// Created by Setup on the caller side only; HangUp cancels it when it exists.
		/// </summary>
		private Timer _timer;

		/// <summary>
		/// Set as soon as Start opens the socket, so repeated Start calls do nothing until Stop or
		/// InitVars clears it.
		/// </summary>
		private bool _socketCallsignalingConnected;
		/// <summary>
		/// Ensures the message listeners are added only once, even when the connect event fires
		/// again after a disconnect.
		/// </summary>
		private bool _listenerOpened;

        /// <summary>
        /// One-shot receiver for the next admin_list payload; it is cleared after use, so later
        /// lists are ignored.
        /// </summary>
        private Action<Object> _getNextCallAdminCandidate;

		/// <summary>
		/// _connected follows the connect and disconnect events of the call-signalling socket; the
		/// other two flags are set on the first connect of their socket and cleared by HangUp and
		/// Stop.
		/// </summary>
		bool _connected;
		bool _meetingConnected;
		bool _screenSharingConnected;

        /// <summary>
        /// True while an incoming call prompt is showing, so a repeated call_request_sent does not
        /// raise a second prompt.
        /// </summary>
        private bool _messageNotified;

		public List<OnlineUser> OnlineUsers
		{
			get { return this._onlineUsers; }
		}

		/// <summary>
		/// Reports only the call-signalling socket state, not the meeting sockets.
		/// </summary>
		public bool isConnected
		{
			get { return this._connected; }
		}

		/// <summary>
		/// Private so that Instance is the only way to obtain the object; the settings read here
		/// are read again by InitSignalling.
		/// </summary>
		private Signalling()
		{
			this.InitVars ();
			this._messenger = Mvx.Resolve<IMvxMessenger>();
			this._socketCallsignalingConnected = false;
			this._listenerOpened = false;
		}

		/// <summary>
		/// Reloads the user identity from IAppSettings and clears all per-call state, including the
		/// connection flags, so a following Start opens a fresh call-signalling socket.
		/// </summary>
		public void InitVars()
		{
			IAppSettings s = Mvx.Resolve<IAppSettings>();
			// DomainUrl serves both as the server address for every manager and as the app id sent
			// in meeting messages.
			this._appId = s.DomainUrl;
			this._userId = s.UserId.ToString();
			this._username = s.UserName;
			this._userFullname = s.FullName;
			this._isAdmin = s.IsAdmin;
			this._consent = s.Consent;
			this._language = s.Language;

			this._joinRoom = "";
			this._sentParticipationRequest = false;
			this._sentParticipationRequestSS = false;
			this._detectedRoom = false;
            this._detectedRoomSS = false;
			this._isbroadcaster = false;
			this._userInMeeting = false;
			this._userInFormSharing = false;

			this._participantsIds = new List<string>();

			this._socketCallsignalingConnected = false;
			this._listenerOpened = false;
            this._messageNotified = false;

            this._onlineUsers = new List<OnlineUser>();
		}

		public void InitSignalling(IVideoMeetingApp app, IVideoMeetingService videoMeetingService)
		{
			this._app = app;
			this._videoMeetingService = videoMeetingService;

			this.InitVars ();
		}

		private static object SignallingLock = new object();
		private static Signalling _Signalling;

		/// <summary>
		/// Creates the single shared instance lazily under a lock, so concurrent first calls still
		/// get the same object.
		/// </summary>
		public static Signalling Instance
		{
			get
			{
				lock (SignallingLock)
				{
					if (_Signalling == null)
					{
						_Signalling = new Signalling();
					}

					return _Signalling;
				}
			}
		}

		/// <summary>
		/// Builds the call-signalling connection once; AutoConnect is off, so nothing connects
		/// until Open is called below.
		/// </summary>
		public void Start(Action<string> callback)
		{
			if (!this._socketCallsignalingConnected) 
			{
				this._manager = this._videoMeetingService.InstanceManager (this._appId, new ManagerOptions () 
					{
						IgnoreServerCertificateValidation = false,
						Secure = true,
						AutoConnect = false,
						Upgrade=true,
						RememberUpgrade=true
					});

				this._socketCallsignaling = this._manager.Socket ("/call_signalling");
				this._socketCallsignaling.On (SocketMessages.EVENT_CONNECT, () =>
				{
					// An extra connect event that arrives while already connected is ignored, so
					// subscribe is not sent twice.
					if(this._connected)
						return;

					// Subscribe carries the identity and consent taken from settings, so the
					// server can list this user as online.
					this._socketCallsignaling.Emit ("subscribe", JObject.FromObject( new Subscribe () { Username = this._username, IsAdmin = this._isAdmin, Fullname = this._userFullname, UserId = this._userId, Consent = this._consent} ));

					if(!this._listenerOpened)
					{
						this._listenerOpened = true;
						this.SetupSocketListeners();
					}

					// Only admins request the full online list on connect.
					if (this._isAdmin)
					{
						this._socketCallsignaling.Emit ("get_online_user_list");
					}

                    // Published through InvokeOnMainThread so that subscribers run on the UI
                    // thread.
                    this.InvokeOnMainThread(
                        () =>
                        {
                            this._messenger.Publish<SocketOnlineMessage>(new SocketOnlineMessage(this));
                        });

					this._connected = true;
				});
				this._socketCallsignaling.On (SocketMessages.EVENT_DISCONNECT, () =>
				{
                    this.InvokeOnMainThread(
                        () =>
                        {
                            this._messenger.Publish<SocketOffLineMessage>(new SocketOffLineMessage(this));
                        });

					this._connected = false;
				});
				this._socketCallsignaling.Open ();
				// The flag is set right after Open rather than on connect, so a second Start made
				// before the connection completes still does nothing.
				this._socketCallsignalingConnected = true;
			}
		}

		/// <summary>
		/// Resets per-meeting negotiation state before StartMeeting; broadcaster is true for the
		/// caller and false for the callee.
		/// </summary>
		private void Init(bool broadcaster)
		{
			this._participantsIds = new List<string>();
			this._sentParticipationRequest = false;
			this._isbroadcaster = broadcaster;
			this._detectedRoom = false;
            this._messageNotified = false;
		}

        #region Propriedades públicas

        /// <summary>
        /// Rings a user with newMeeting false, so the current _meetingId is reused and the invitee
        /// joins the same room.
        /// </summary>
        public void InviteUser(String userId, String username, String userFullname)
        {
            this.StartCall(userId, username, userFullname, false);
        }

        /// <summary>
        /// Requests the admin list and hands the reply to the callback once; nothing happens if
        /// Start has not yet created the socket.
        /// </summary>
        public void CallToCallcenter(Action<Object> callback)
        {
            if (this._socketCallsignaling != null)
            {
                this._getNextCallAdminCandidate = callback;
                this._socketCallsignaling.Emit("get_admin_list");
            }
        }

        #endregion

		#region Manage socket

		private void SetupSocketListeners()
		{
			this._socketCallsignaling.On("ping", () =>
				{
					this._socketCallsignaling.Emit("pong");
				});

			// Replaces the list and notifies subscribers; unlike the connect and disconnect
			// notices, this publish is not passed through InvokeOnMainThread.
			this._socketCallsignaling.On("online_user_list", (onlineUsers) =>
				{
					this._onlineUsers = ((JArray)onlineUsers).ToObject<List<OnlineUser>>();
                    this._messenger.Publish<NewUsersOnline>(new NewUsersOnline(this));
				});

			this._socketCallsignaling.On("admin_list", (onlineAdminUsers) =>
				{
					if(this._getNextCallAdminCandidate != null)
					{
						this._getNextCallAdminCandidate(onlineAdminUsers);
						this._getNextCallAdminCandidate = null;
					}
				});

			// Whenever another user subscribes or unsubscribes, a fresh list is requested, and the
			// reply arrives through online_user_list.
			this._socketCallsignaling.On("user_subscribed", (username) =>
				{
					this._socketCallsignaling.Emit("get_online_user_list");
				});

			this._socketCallsignaling.On("user_unsubscribed", (username) =>
				{
					this._socketCallsignaling.Emit("get_online_user_list");
				});

            // Resolved once while the listeners are set up; the prompt callbacks use it to stop
            // the ringing.
            var applicationService = Mvx.GetSingleton<IApplicationService>();

			// call_request_sent rings this user, call_accepted starts the caller's meeting, and
			// call_ended closes the prompt.
			this._socketCallsignaling.On(SocketMessages.EVENT_MESSAGE, (data) =>
				{
					var call = ((JObject)data).ToObject<CallSignallingRequest>();

                    if (call.Message == "call_request_sent")
					{
                        // A request that arrives during a meeting, or while a prompt is already
                        // showing, is dropped without a reply.
                        if (!this._userInMeeting)
						{
                            if (!this._messageNotified)
                            {
                                this._messageNotified = true;

							    // Acknowledges the request at once, before the user answers; To is
							    // the caller's username taken from call.From.
							    this._socketCallsignaling.Emit("message", JObject.FromObject( new CallSignallingRequest { Message = "call_request_accepted", To = call.From, ToFullName = call.ToFullName,  ToId = call.ToId,  From = this._username, FromFullName = call.FromFullName,  FromId = call.FromId } ));
							    // The callee takes over the caller's meeting id so that both sides
							    // join the same room.
							    this._meetingId = call.MeetingId;
       
							    // Yes sends call_accepted, starts the meeting as a
							    // non-broadcaster, opens the video view and stops the sound. No
							    // sends call_ended back and allows the next prompt to show.
							    this.MessageBox(true, LanguageExtensions.Local("CallFrom") + call.FromFullName, "Call", 
								    () => 
								    {
                                        this._socketCallsignaling.Emit("message", JObject.FromObject(new CallSignallingRequest { Message = "call_accepted", To = call.From, From = this._username, MeetingId = this._meetingId }));

									    this.Init(false);
									    this.StartMeeting(false);

                                        this.ShowViewModel<ObvaTec.Common.ViewModels.VideoMeeting.VideoViewModel>();
                                        applicationService.StopSounds();
								    },
								    () => 
								    {
                                        this._messageNotified = false;
                                        this._socketCallsignaling.Emit("message", JObject.FromObject(new CallSignallingRequest { Message = "call_ended", To = call.From, ToFullName = call.FromFullName, From = this._username, FromFullName = this._userFullname }));
                                        applicationService.StopSounds();
								    });
                            }
						}	
					}
                    else if (call.Message == "call_accepted")
					{
                        // If a prompt was shown on this device, the prompt is closed and both
                        // flags are cleared.
                        if (this._messageNotified)
                        {
                            this._userInMeeting = false;
                            this._messageNotified = false;
                            this.ChangePresentation(new ShowCloseCallHint());                            
                        }

					    // Only the side that did not send the acceptance, and is not yet in a
					    // meeting, becomes the broadcaster: it closes the calling prompt, starts
					    // the meeting as initiator and opens the video view.
					    if (call.From != this._username && !this._userInMeeting)
					    {
                            this.ChangePresentation(new ShowCloseCallHint());

                            this.Init(true);
							this.StartMeeting(true);

                            this.ShowViewModel<ObvaTec.Common.ViewModels.VideoMeeting.VideoViewModel>();
						}
						else if (call.From != this._username)
						{
                            this.ChangePresentation(new ShowCloseCallHint());
						}
					}
                    else if (call.Message == "call_ended")
					{
                        // A hang-up from either side clears the prompt flag and removes the
                        // prompt; the meeting state and sockets are left as they are.
                        this._messageNotified = false;

                        this.ChangePresentation(new ShowCloseCallHint());
					}
				});
		}

		/// <summary>
		/// Needs Start first, because _socketCallsignaling is used without a null check. When
		/// newMeeting is true a fresh GUID room is created; otherwise the last _meetingId is sent.
		/// The outgoing prompt has only a cancel action, which sends call_ended.
		/// </summary>
		public void StartCall(string to, string toUsername, string toUserFullname, bool newMeeting)
		{
			if (newMeeting)
			{
				this._meetingId = this.Guid ();
			}

            this._socketCallsignaling.Emit("message", JObject.FromObject(new CallSignallingRequest { Message = "call_request_sent", To = toUsername, ToFullName = toUserFullname, ToId = to, From = this._username, FromFullName = this._userFullname, FromId = this._userId, MeetingId = this._meetingId }));

            this.MessageBox(false, LanguageExtensions.Local("CallingTo") + toUserFullname, "Call", null, 
                () => 
				{
                    this._socketCallsignaling.Emit("message", JObject.FromObject(new CallSignallingRequest { Message = "call_ended", To = toUsername, ToFullName = toUserFullname, From = this._username, FromFullName = this._userFullname }));
				}
			);
		}

		private void SetupSocketListenersForMeeting()
		{
			// Messages from this user's own id are ignored. A leaving notice for this room removes
			// that peer, and every other message goes to Onmessage.
			this._socketMeeting.On(SocketMessages.EVENT_MESSAGE, (message) =>
                {
					var request = ((JObject)message).ToObject<MeetingRequest>();

					var userid = request.Userid;

					if(userid != this._userId)
					{
						if(request.Leaving)
						{
							if(request.Roomid == this._meetingId)
							{
								this._participantsIds.Remove(userid);
								this.Onuserleft(userid);
							}
						}
						else
						{
							this.Onmessage(message);
						}
					}
                });
		}

		/// <summary>
		/// One message can carry several flags, so each check below is separate and more than one
		/// handler may run; handlers for addressed messages act only when To equals this user's id.
		/// </summary>
		private void Onmessage(Object message)
		{
			var request = ((JObject)message).ToObject<MeetingRequest>();

			// Sent from slaves
			if(!this._isbroadcaster && request.Roomid != null && request.Broadcasting && !this._sentParticipationRequest)
			{
				this.Onmeeting(request);
			}

			if(request.sdp != null && request.To == this._userId)
			{
				this.Onsdp(request);
			}

			if(request.candidate != null && request.To == this._userId)
			{
				this.Onice(request);
			}

			// Sent from slaves
			if(request.UserRegistered && request.To == this._userId)
			{
				this.OnRegisterSuccess();
			}

			// Any non-empty list of existing room members triggers a participation request.
			if(request.UsersAlreadyInRoom != null && request.UsersAlreadyInRoom.Length > 0)
			{
				this.OnParticipantsInfoReceived(request.UsersAlreadyInRoom);
			}

			if(request.OnlineUsers)
			{
				this.OnOnlineUsersInfoReceived(request.Data);
			}

			// When this user is kicked, a leaving notice is sent first, and then the app is told
			// to leave.
			if(request.Kicked && request.To == this._userId)
			{
				this.Onselfkicked(request.MeetingEnding);
				this._app.LeaveMeeting();
				this._userInMeeting = false;
			}

			// A request that arrives while the form is already open only shows it again; the first
			// request builds an autologin link and opens it.
			if(request.RequestFormSharing)
			{
				if(this._userInFormSharing)
				{
					this._app.ShowFormSharing();
				}
				else
				{
					this._userInFormSharing = true;

					var authHelper = Mvx.GetSingleton<IAuthHelper>();

					// The meeting page url is built and percent-encoded first, so that it can sit
					// inside the targetUrl parameter of this template.
					var encodedAutoLoginUrl = "##DOMAIN##site/autologin?##AUTH_TOKEN##&##PHPSESSID##&targetUrl=##DOMAIN_ENCODED##";

					var url = string.Format("{0}/meeting?join={1}&user={2}&hl={3}&videooff=true&app_id={4}",
						this._appId,
						this._meetingId,
						this._userId,
						this._language,
						this._appId).EncodeRFC3986 ();

					// Replacing ##DOMAIN## first leaves ##DOMAIN_ENCODED## untouched, because that
					// placeholder has an underscore right after DOMAIN.
					var result = encodedAutoLoginUrl
						.Replace("##DOMAIN##", this._appId)
						.Replace("##AUTH_TOKEN##", authHelper.GetAuthToken())
						.Replace("##PHPSESSID##", authHelper.GetPhpSessionId())
						.Replace("##DOMAIN_ENCODED##", url);

					Mvx.Trace("WebHomePage: " + encodedAutoLoginUrl);

					Mvx.Trace("Web meeting page - target url: {0}", url);

					this._app.OpenFormSharing (result);
				}
			}

			if(request.SharingStoped)
			{
				this._app.HideFormSharing();
			}

			// Sent from master
			if(request.ParticipationRequest && request.To == this._userId)
			{
				this.ParticipationRequest(request.Userid);
			}

			// A non-broadcaster answers each new conferencing peer once with a message addressed
			// to it and records the id, so repeats are ignored.
			if (!this._isbroadcaster && request.Conferencing == true)
			{
				if(request.Newcomer != this._userId)
				{
					if (!this._participantsIds.Contains(request.Newcomer)) 
					{
						this._participantsIds.Add(request.Newcomer);

						var data = JsonConvert.SerializeObject(new
							{
								conferencing = true,
								to = request.Newcomer,
								userid = this._userId,
							});

						this._socketMeeting.Send (data);
					}
				}
			}
		}

		private void SetupSocketListenersForScreenSharing()
		{
			this._socketScreenSharing.On(SocketMessages.EVENT_MESSAGE, (message) =>
                {
					// Unlike the meeting handler, this one re-parses the payload from its string
					// form before mapping it.
					var request = ((JObject)JsonConvert.DeserializeObject(message.ToString())).ToObject<MeetingRequest>();

					var userid = request.Userid;

					if(userid != this._userId && !request.Leaving)
					{
						// A new share announcement resets detection so that the next share can be
						// joined.
						if(request.StartingBroadcasting)
						{
							this._detectedRoomSS = false;
							this._sentParticipationRequestSS = false;
						}

						// A share is joined only in this meeting's room, and only once until the
						// reset above.
						if(request.Roomid == this._meetingId && request.Broadcasting && !this._sentParticipationRequestSS)
						{
							this.Onscreen(request);
						}

						if(request.StopShareScreen)
						{
							this.StopShareScreen(request);
						}
						
						if(request.sdp != null && request.To == this._userId)
						{
							this.OnsdpSS(request);
						}

						if(request.candidate != null && request.To == this._userId)
						{
							this.OniceSS(request);
						}
					}
                });
		}

		/// <summary>
		/// The first share seen sends a conferencing request to the sharer on the screen-sharing
		/// socket; later shares do nothing until startingBroadcasting clears the flag.
		/// </summary>
		private void Onscreen(MeetingRequest request)
		{
			if (_detectedRoomSS) 
			{
			}
			else
			{
				this._detectedRoomSS = true;

				var data = JsonConvert.SerializeObject(new
					{
						conferencing = true,
						to = request.Userid,
						userid = this._userId
					});

				this._socketScreenSharing.Send (data);

				this._sentParticipationRequestSS = true;
			}
		}

		/// <summary>
		/// The peer id gets an "_SS" suffix so the conference keeps screen links apart from camera
		/// links. Any sdp type other than "offer" is treated as an answer, and the message is
		/// dropped when no conference is attached.
		/// </summary>
		private void OnsdpSS(MeetingRequest request)
		{
			var offerAnswer = new OfferAnswer ();
			offerAnswer.SdpMessage = request.sdp.sdp;

			if(request.sdp.type == "offer")
			{
				offerAnswer.IsOffer = true;
			}
			else
			{
				offerAnswer.IsOffer = false;
			}
				
			if (this._conference != null)
			{
				this._conference.ReceiveOfferAnswer (offerAnswer, request.Userid + "_SS");
			}
		}

		/// <summary>
		/// Uses the same "_SS" suffix rule as OnsdpSS.
		/// </summary>
		private void OniceSS(MeetingRequest request)
		{
			var candidate = new Candidate ();
			candidate.candidate = request.candidate.candidate;
			candidate.sdpMLineIndex = request.candidate.sdpMLineIndex;
			if (this._conference != null)
			{
				this._conference.ReceiveCandidate(candidate, request.Userid + "_SS");
			}
		}

		private void StopShareScreen(MeetingRequest request)
		{
		}

		/// <summary>
		/// Runs once per meeting. It opens each socket only if that socket is not connected, then
		/// announces the user. The initiator starts Setup's timer, while the callee records the
		/// room in _joinRoom so that Onmeeting answers only that room.
		/// </summary>
		private void StartMeeting(bool initiator)
		{
			if (this._userInMeeting == false) 
			{
				this._userInMeeting = true;

				if (!this._screenSharingConnected) 
				{
					this._managerScreenSharing = this._videoMeetingService.InstanceManager (this._appId, new ManagerOptions () 
						{
							IgnoreServerCertificateValidation = false,
							Secure = true,
							AutoConnect = false,
							Upgrade=true,
							RememberUpgrade=true
						});

					this._socketScreenSharing = this._managerScreenSharing.Socket ("/screen_sharing");
					// Listeners are added on the first connect; the flag then blocks a second
					// registration on reconnect until HangUp or Stop clears it.
					this._socketScreenSharing.On (SocketMessages.EVENT_CONNECT, () =>
						{

							if (this._screenSharingConnected)
								return;

							this.SetupSocketListenersForScreenSharing ();								

							this._screenSharingConnected = true;

						});
					this._socketScreenSharing.Open ();
				}


				if (!this._meetingConnected) 
				{
					this._managerMeeting = this._videoMeetingService.InstanceManager (this._appId, new ManagerOptions () 
						{
							IgnoreServerCertificateValidation = false,
							Secure = true,
							AutoConnect = false,
							Upgrade = true,
							RememberUpgrade=true
						});

					this._socketMeeting = this._managerMeeting.Socket ("/meeting");
					this._socketMeeting.On (SocketMessages.EVENT_CONNECT, () =>
						{
							if (this._meetingConnected)
								return;

							this.SetupSocketListenersForMeeting ();

							this._meetingConnected = true;							
						});
					this._socketMeeting.Open ();
				}

				// Both roles send broadcaster = true; conference and startingBroadcasting are true
				// only for the initiator, and username carries the user id rather than the name.
				var data = JsonConvert.SerializeObject(new
						{
							broadcaster = true,
							roomid = this._meetingId,
							userid = this._userId,
							username = this._userId,
							appid = this._appId,
							conference = initiator,
							startingBroadcasting = initiator,
						});

				this._socketMeeting.Send (data);

				if(initiator)
				{
					this.Setup ();
				}
				else
				{
					this._joinRoom = this._meetingId;
				}
			}
		}

		/// <summary>
		/// Accepts a broadcast from any room while _joinRoom is empty, and otherwise only from the
		/// joined room; the first match calls Meet and later ones are ignored.
		/// </summary>
		private void Onmeeting(MeetingRequest meetingRequest)
		{
			if (String.IsNullOrEmpty (this._joinRoom) || meetingRequest.Roomid == this._joinRoom) 
			{
				if (this._detectedRoom) 
				{
				} 
				else 
				{
					this._detectedRoom = true;
					this.Meet (meetingRequest);
				}
			}
		}

		/// <summary>
		/// Schedules the published-room notice with a due time of 3000 ms, from
		/// TimeSpan.FromSeconds(3), and a period of -1; the timer is kept so HangUp can cancel it.
		/// </summary>
		private void Setup()
		{
			this._timer = new Timer((obj) =>
			{
				var data = JsonConvert.SerializeObject( new
					{
						appId = this._appId,
						userId = this._userId,
						roomId = this._meetingId,
						userName = this._userId,
						isPublished = true
					} );

				this._socketMeeting.Send(data);

			}, 
			new Object(), 
			(int)TimeSpan.FromSeconds(3).TotalMilliseconds, 
			-1);
		}

		/// <summary>
		/// Asks the broadcaster, addressed by its user id, to add this user, then sets the flag
		/// that stops Onmessage from asking again.
		/// </summary>
		private void Meet(MeetingRequest meetingRequest)
		{
			var data = JsonConvert.SerializeObject(new
					{
						participationRequest = true,
						to = meetingRequest.Userid,
						appid = this._appId,
						userid = this._userId,
						roomid = this._meetingId,
						username = this._userId
					});

			this._socketMeeting.Send (data);

			this._sentParticipationRequest = true;
		}

		/// <summary>
		/// Sends a conferencing message; the anonymous member from is serialised under the name
		/// "from".
		/// </summary>
		public void StartConferencing(string from)
		{
			var data = JsonConvert.SerializeObject(new
					{
						conferencing = true,
						from,
						userid = this._userId,
					});

			this._socketMeeting.Send (data);
		}

		/// <summary>
		/// Any sdp type other than "offer" is passed on as an answer; this needs an attached
		/// conference.
		/// </summary>
		private void Onsdp(MeetingRequest meetingRequest)
		{
			var offerAnswer = new OfferAnswer ();
			offerAnswer.SdpMessage = meetingRequest.sdp.sdp;

			if(meetingRequest.sdp.type == "offer")
			{
				offerAnswer.IsOffer = true;
			}
			else
			{
				offerAnswer.IsOffer = false;
			}

			this._conference.ReceiveOfferAnswer (offerAnswer, meetingRequest.Userid);
		}

		private void Onice(MeetingRequest meetingRequest)
		{
			var candidate = new Candidate ();
			candidate.candidate = meetingRequest.candidate.candidate;
			candidate.sdpMLineIndex = meetingRequest.candidate.sdpMLineIndex;
			this._conference.ReceiveCandidate(candidate, meetingRequest.Userid);
		}

		// Sent by master
		private void OnOnlineUsersInfoReceived(Subscribe[] users)
		{
		}

		/// <summary>
		/// Records the peer so that Onuserleft can count it, then asks the conference to link to
		/// it.
		/// </summary>
		private void ParticipationRequest(String Userid)
		{
			this._participantsIds.Add(Userid);
			this._conference.Link(Userid);
		}

		// Sent by master
		private void Onuserleft(String userId)
		{
			if (this._participantsIds.Count == 0)
			{
				this._app.LeaveMeeting ();
			}
		}

		/// <summary>
		/// Sends the leaving notice on the meeting socket; the caller then tells the app to leave.
		/// </summary>
		private void Onselfkicked(bool MeetingEnding)
		{
			var data = JsonConvert.SerializeObject(new
				{
					leaving = true,
					roomid = this._meetingId,
					appid = this._appId,
					userid = this._userId,
					username = this._userId,
				});

			this._socketMeeting.Send (data);
		}

		// Sent by slaves
		private void OnParticipantsInfoReceived(Subscribe[] users)
		{
			var data = JsonConvert.SerializeObject(new
				{
					participationRequest = true,
						to = this._userId
				});

			this._socketMeeting.Send (data);
		}

		// Sent by slaves
		private void OnRegisterSuccess()
		{
			var data = JsonConvert.SerializeObject(new
				{
					participationRequest = true,
						to = this._userId
				});

			this._socketMeeting.Send (data);
		}

		#endregion

		/// <summary>
		/// Closes any open shared form, sends the leaving notice, closes both meeting sockets,
		/// cancels the timer and clears the flags so that the next StartMeeting opens new sockets.
		/// The call-signalling socket stays open. StartMeeting must have created both sockets
		/// first.
		/// </summary>
		public void HangUp()
		{
			if (this._userInFormSharing)
			{
				var data1 = JsonConvert.SerializeObject(new
					{
						requestFormSharing = true,
						userid = this._userId,
						to = this._userId,
					});

				this._socketMeeting.Send (data1);

				this._app.CloseFormSharing ();
				this._userInFormSharing = false;
			}

			var data = JsonConvert.SerializeObject(new
				{
					leaving = true,
					roomid = this._meetingId,
					appid = this._appId,
					userid = this._userId,
					username = this._userId,
				});

			this._socketMeeting.Send (data);

			this._userInMeeting = false;

			this._socketScreenSharing.Close ();
			this._socketMeeting.Close ();

			if (this._timer != null) 
			{
				this._timer.Cancel ();
			}

			this._meetingConnected = false;
			this._screenSharingConnected = false;
		}

		/// <summary>
		/// Closes every socket that exists and clears the flags so that Start can reconnect;
		/// _connected is not changed here.
		/// </summary>
		public void Stop(Action<string> callback)
		{
			if (this._socketCallsignaling != null) 
			{
				this._socketCallsignaling.Close ();
				this._socketCallsignalingConnected = false;
				this._listenerOpened = false;
			}

			if (this._socketMeeting != null) 
			{
				this._socketMeeting.Close ();
			}

			if (this._socketScreenSharing != null) 
			{
				this._socketScreenSharing.Close ();
			}

			this._meetingConnected = false;
			this._screenSharingConnected = false;
		}

        #region Conference related

		/// <summary>
		/// Call Detach before attaching another conference, so that the old conference's events
		/// stop routing here.
		/// </summary>
		public void Attach(IConference conference)
		{
			this._conference = conference;

			this._conference.OnLinkOfferAnswer += this.SendOfferAnswer;
			this._conference.OnLinkCandidate += this.SendCandidate;
		}

		/// <summary>
		/// For example, peer "42_SS" sets isSS and sends to "42" on the screen-sharing socket,
		/// while peer "42" is sent on the meeting socket.
		/// </summary>
		private void SendOfferAnswer(OfferAnswer offerAnswer, string peerId)
		{
			var isSS = false;
			if(peerId.IndexOf("_SS") > -1)
			{
				isSS = true;
				peerId = peerId.Substring(0, peerId.IndexOf("_SS"));
			}

			var type = offerAnswer.IsOffer ? "offer" : "answer";

			var data = JsonConvert.SerializeObject(new
				{
					sdp = new
					{
						sdp = offerAnswer.SdpMessage,
						type = type,
					},
					to = peerId,
					userid = this._userId,
				});

			if(isSS)
			{
				this._socketScreenSharing.Send(data);
			}
			else
			{
				this._socketMeeting.Send (data);
			}
		}

		/// <summary>
		/// Uses the same suffix routing as SendOfferAnswer; any exception thrown while serialising
		/// or sending is caught and dropped.
		/// </summary>
		private void SendCandidate(Candidate candidate, string peerId)
		{
			string data = "";
			var isSS = false;

			try
			{
				if(peerId.IndexOf("_SS") > -1)
				{
					isSS = true;
					peerId = peerId.Substring(0, peerId.IndexOf("_SS"));
				}

				data = JsonConvert.SerializeObject(new
					{
						candidate = new
						{
							candidate = candidate.candidate,
							sdpMLineIndex = candidate.sdpMLineIndex,
						},
						to = peerId,
						userid = this._userId
					});

				if(isSS)
				{
					this._socketScreenSharing.Send(data);
				}
				else
				{
					this._socketMeeting.Send (data);
				}
			}
			catch(Exception)
			{
			}
		}

        #endregion

        /// <summary>
        /// Unhooks the events and drops the conference, then always calls callback with null, so
        /// callback must not be null.
        /// </summary>
        public void Detach(Action<string> callback)
		{
			if (this._conference != null)
			{
				this._conference.OnLinkOfferAnswer -= this.SendOfferAnswer;
				this._conference.OnLinkCandidate -= this.SendCandidate;

				this._conference = null;
			}

			callback(null);
		}

        /// <summary>
        /// Shows the call prompt through a presentation hint; callee selects the incoming form, and
        /// the yes callback is passed on unchanged, even when it is null for outgoing calls.
        /// </summary>
        public void MessageBox(bool callee, string message, string title, Action yesCallback, Action noCallback)
		{
            this.ChangePresentation(new ShowCallHint() { Callee = callee, Message = message, Title = title, YesCallBack = yesCallback, NoCallBack = noCallback});
		}

		/// <summary>
		/// Fresh random GUID string, used as the id of a new meeting room.
		/// </summary>
		private string Guid()
		{
			return System.Guid.NewGuid().ToString();
		}
    }
}
