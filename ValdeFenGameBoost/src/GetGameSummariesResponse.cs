/*
 * Turns a decoded summaries reply into GameSummary objects. GetGameSummariesResponse.Deserialize
 * walks the summaries array and passes each element to the dictionary constructor of GameSummary,
 * which reads the short JSON keys into typed properties. The second constructor takes values that
 * are already typed.
 */
using System.Collections.Generic;

namespace ValdeFen.GameBoost
{
	public class GameSummary
	{
		public string GameInstanceId { get; private set; }
		public Dictionary<string, object> GameData { get; private set; }
		public long CurrentPlayerId { get; private set; }
		public List<long> PlayerIds { get; private set; }

		public GameSummary(Dictionary<string, object> dict)
		{
			GameInstanceId = (string) dict["giid"];
			GameData = (Dictionary<string, object>) dict["gameData"];
			CurrentPlayerId = (long) dict["currentPlayer"];
			var list = new List<long>();
			// Each player id is unboxed one at a time because the decoded array holds objects, and
			// a List<object> cannot be cast to List<long>.
			foreach (object obj in ((List<object>)dict["playerList"]))
			{
				list.Add ((long)obj);
			}
			PlayerIds = list;
		}

		public GameSummary(string gameInstanceId,
		                   Dictionary<string, object> gameData,
		                   long currentPlayerId,
		                   List<long> playerIds)
		{
			GameInstanceId = gameInstanceId;
			GameData = gameData;
			CurrentPlayerId = currentPlayerId;
			PlayerIds = playerIds;
		}
	}

	public class GetGameSummariesResponse : MultiplayerResponse
	{
		public List<GameSummary> Summaries { get; private set; }

		public GetGameSummariesResponse(long protocolVersion, List<GameSummary> summaries)
			: base(protocolVersion)
		{
			Summaries = summaries;
		}

		public static GetGameSummariesResponse Deserialize(Dictionary<string, object> jsonDict)
		{
			var list = new List<GameSummary>();
			object obj;
			// A missing summaries key yields an empty list, not an error.
			if (jsonDict.TryGetValue("summaries", out obj))
			{
				foreach (object o in (List<object>) obj)
				{
					Dictionary<string, object> dict = (Dictionary<string, object>) o;
					list.Add (new GameSummary(dict));
				}
			}

			return new GetGameSummariesResponse((long)jsonDict["protocol"], list);
		}
	}
}
