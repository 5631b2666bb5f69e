/*
 * Carries a server error code and description, decoded from the same dictionary shape as the other
 * MultiplayerResponse types.
 */
using System.Collections.Generic;

namespace ValdeFen.GameBoost
{
	public class ExceptionResponse : MultiplayerResponse
	{
		public ExceptionResponse(long protocolVersion, string errorCode, string description)
			: base(protocolVersion)
		{
			ErrorCode = errorCode;
			Description = description;
		}

		public string ErrorCode { get; private set; }
		public string Description { get; private set; }

		public override string ToString()
		{
			return "{code=" + ErrorCode + ",description=" + Description + "}";
		}

		/// <summary>
		/// All three keys are required, and a missing one throws KeyNotFoundException.
		/// </summary>
		public static ExceptionResponse Deserialize(Dictionary<string, object> jsonDict)
		{
			return new ExceptionResponse((long) jsonDict["protocol"],
				(string) jsonDict["code"],
				(string) jsonDict["description"]);
		}
	}
}
