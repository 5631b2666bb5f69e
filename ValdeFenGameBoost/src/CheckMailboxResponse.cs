/*
 * Builds a mailbox check result from a decoded JSON dictionary, holding the protocol version and
 * the messages parsed by MailboxMessage.
 */
using System.Collections.Generic;

namespace ValdeFen.GameBoost
{
	public class CheckMailboxResponse : MultiplayerResponse
	{
		public CheckMailboxResponse(long protocolVersion, List<MailboxMessage> messages)
			: base(protocolVersion)
		{
			Messages = messages;
		}

		public static CheckMailboxResponse Deserialize(Dictionary<string, object> jsonDict)
		{
			// If the key is absent, each such response shares the one static NoMessages list.
			var messages = MailboxMessage.NoMessages;

			object obj;
			if (jsonDict.TryGetValue("messages", out obj))
			{
				messages = MailboxMessage.Deserialize(obj);
			}
			return new CheckMailboxResponse((long) jsonDict["protocol"], messages);
		}

		public List<MailboxMessage> Messages { get; private set; }
	}
}
