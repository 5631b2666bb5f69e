/*
 * Routes a raw multiplayer reply string to the right subclass. The msgType number picks which
 * static Deserialize reads the rest of the dictionary, and the protocol version shared by all
 * replies lives in this base.
 */
using System;
using System.Collections.Generic;
using ValdeFen.GameBoost.MiniJSON;

namespace ValdeFen.GameBoost
{
	public abstract class MultiplayerResponse
	{
		public long ProtocolVersion { get; private set; }

		protected MultiplayerResponse(long protocolVersion)
		{
			ProtocolVersion = protocolVersion;
		}

		public static MultiplayerResponse Deserialize(string json)
		{
			MultiplayerResponse resp = null;
			// A null or empty string returns null instead of throwing.
			if (!string.IsNullOrEmpty(json))
			{
				Dictionary<string, object> jsonDict = (Dictionary<string, object>) Json.Deserialize(json);
				long msgType = (long) jsonDict["msgType"];
				switch ((MessageType) msgType)
				{
					case MessageType.GameCommandResponse:
						resp = GameCommandResponse.Deserialize(jsonDict);
						break;
					case MessageType.ExceptionResponse:
						resp = ExceptionResponse.Deserialize(jsonDict);
						break;
					case MessageType.CheckMailboxResponse:
						resp = CheckMailboxResponse.Deserialize(jsonDict);
						break;
					case MessageType.GetGameSummariesResponse:
						resp = GetGameSummariesResponse.Deserialize(jsonDict);
						break;
					// Any msgType not matched above throws, so a new reply kind needs a case here.
					default:
						throw new Exception ("Invalid message type: " + msgType);
				}
			}

			return resp;
		}
	}
}
