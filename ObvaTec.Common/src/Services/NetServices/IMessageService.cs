/*
 * Sends a message or marks one as read on the domain server, and reports success plus a message
 * string.
 */
using System;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.NetServices
{
	public interface IMessageService
	{
		void SendMessage(string domainUrl, SentMessage message, Action<bool, string> callBack);

        void MarkRead(string domainUrl, Message message, Action<bool, string> callback);
	}
}
