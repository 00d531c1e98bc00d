/*
 * Sends messages and marks received ones as read by POSTing to paths under a domain URL. Each
 * method reports success only on status 200, with a flag and a text. Both methods reassign the
 * shared _client field.
 */
using System;
using ObvaTec.Common.Model;
using ObvaTec.Common.Portable.Services.NetServices;

namespace ObvaTec.Common.Services.NetServices
{
   public class MessageService : ServiceBase, IMessageService
    {
        private IRestClient _client;

        public void SendMessage(string domainUrl, SentMessage message, Action<bool, string> callBack)
        {
            var request = BuildPostRequest("", "", message);
            // The path is appended directly, so domainUrl must end with a slash: "host/" becomes
            // "host/message/index".
            _client = BuildClient(string.Format("{0}message/index", domainUrl));
            _client.ExecuteAsync(request,
                response =>
                {
                    if (response.StatusCode == 200)
                    {
                        callBack(true, "Message send correctly".Local());
                    }
                    else
                    {
                        callBack(false, "Error to send a message".Local());
                    }
                });
        }

        public void MarkRead(string domainUrl, Message message, Action<bool, string> callback)
        {
            // The request has no body, and the message is identified only by the id query
            // parameter, so a message with Id 7 goes to ".../message/index/read?id=7".
            var request = BuildPostRequest("");

            var url = string.Format("{0}message/index/read?id={1}", domainUrl, message.Id); 
            _client = BuildClient(url);
            _client.ExecuteAsync(request,
                response =>
                {
                    if (response.StatusCode == 200)
                    {
                        // Success carries an empty text here, while SendMessage returns a success
                        // message.
                        callback(true, string.Empty);
                    }
                    else
                    {
                        callback(false, "Error to mark read message".Local());
                    }
                });
        }
    }
}
