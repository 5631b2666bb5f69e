/*
 * Holds the reply to a game command: the game instance it concerns, the message id of the request
 * it answers, and any mailbox messages sent back.
 */
using System.Collections.Generic;

namespace ValdeFen.GameBoost
{
	public class GameCommandResponse : MultiplayerResponse
	{
		public GameCommandResponse(long protocolVersion, string giid, long msgId, List<MailboxMessage> messages)
			: base(protocolVersion)
		{
			GameInstanceId = giid;
			Messages = messages;
			RequestMessageId = msgId;
		}

		public string GameInstanceId { get; private set; }
		public long RequestMessageId { get; private set; }
		public List<MailboxMessage> Messages { get; private set; }

		public static GameCommandResponse Deserialize(Dictionary<string, object> jsonDict)
		{
			// Unlike CheckMailboxResponse, the messages key is required here, so its absence
			// throws instead of giving an empty list.
			return new GameCommandResponse((long) jsonDict["protocol"],
				(string) jsonDict["gameInstanceId"],
				(long) jsonDict["msgId"],
				MailboxMessage.Deserialize(jsonDict["messages"]));
		}
	}
}
