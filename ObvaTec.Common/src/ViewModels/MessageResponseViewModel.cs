/*
 * Composes and sends a reply to a single recipient. Init stores the domain URL and sender id from
 * the navigation parameters. CommandSend checks the text, builds a SentMessage addressed to that
 * sender and hands it to the IMessageService singleton. The result arrives through a callback,
 * which switches back to the main thread to clear IsSubmitting and show the response text. The
 * screen closes only after the user acknowledges a successful send.
 */
namespace ObvaTec.Common.ViewModels
{
    using System.Windows.Input;

    using Cirrious.MvvmCross.ViewModels;

    using ObvaTec.Common.Model;
    using ObvaTec.Common.Services;
    using ObvaTec.Common.Services.NetServices;
    using ObvaTec.Common.Services.Saml;

    public class MessageResponseViewModel : BaseViewModel
    {
	    private string _domainUrl;

	    private int _senderId;

        private string _message;
       
	    public string Message {
			get {
				return _message;
			}
			set {
				_message = value;

				RaisePropertyChanged (() => Message);
			}
		}

        public MessageResponseViewModel(Cirrious.MvvmCross.Plugins.Network.Reachability.IMvxReachability reachability
	        , ICareSamlLoginFactory careSamlLoginFactory
	        , IAppSettings appSettings) : base(reachability, careSamlLoginFactory, appSettings)
        {
			
        }            

		public void Init(string domainUrl, int messageId, int senderId)
        {
	        _domainUrl = domainUrl;
	        _senderId = senderId;
        }

        public ICommand CommandSend 
		{
			get { return new MvxCommand(() => 
					{
						if (string.IsNullOrEmpty(Message))
						{
								// Null or empty text stops here with a message and never reaches
								// the service, but text made only of whitespace passes this check.
								_confirmInteraction.Raise(string.Empty, LanguageExtensions.Local("Message cannot be blank"), null, null);
								return;
						}

                        InvokeOnMainThread(() => IsSubmitting = true);

                        var message = new SentMessage 
						{
							Citizen = 0,
							Employee = 0,
							Message = Message,
                            To = new[] { _senderId }
						};

						var service = Cirrious.CrossCore.Mvx.GetSingleton<IMessageService>();

                        service.SendMessage(_domainUrl, message, (success, response) => 
						{
							InvokeOnMainThread(() => {
								IsSubmitting = false;
								_confirmInteraction.Raise(LanguageExtensions.Local("Message"), response, () => {
									if (success) {
										Close(this);
									}
								}, null);
							});
						});
					});
			}
        }
    }
}
