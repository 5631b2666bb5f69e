/*
 * Represents one mailbox message and converts a decoded JSON array of message objects into a list,
 * for the mailbox and game command responses.
 */
using System.Collections.Generic;

namespace ValdeFen.GameBoost
{
	public class MailboxMessage
	{
		/// <summary>
		/// Empty list used as the default when a reply has no messages.
		/// </summary>
		public static readonly List<MailboxMessage> NoMessages = new List<MailboxMessage>();

		public MailboxMessage(string gameInstanceId,
							  long timestamp,
							  bool isBroadcast,
							  Dictionary<string, object> gameData)
		{
			GameInstanceId = gameInstanceId;
			Timestamp = timestamp;
			IsBroadcast = isBroadcast;
			GameData = gameData;
		}

		public string GameInstanceId { get; private set; }
		public long Timestamp { get; private set; }
		public bool IsBroadcast { get; private set; }
		public Dictionary<string, object> GameData { get; private set; }

		public static List<MailboxMessage> Deserialize(object rawList)
		{
			// Each element must be a dictionary with giid, timestamp, isBroadcast and gameData, or
			// the loop throws partway.
			var list = (List<object>)rawList;
			var retList = new List<MailboxMessage>();

			foreach (object obj in list)
			{
				var jsonDict = (Dictionary<string, object>)obj;

				retList.Add(new MailboxMessage(
					(string) jsonDict["giid"],
					(long) jsonDict["timestamp"],
					(bool) jsonDict["isBroadcast"],
					(Dictionary<string, object>) jsonDict["gameData"]));
			}

			return retList;
		}
	}
}
