/*
 * Numbers the message kinds as commands and responses from 3 to 10, with PastMaxMessageTypeValue
 * one above the highest.
 */
namespace ValdeFen.GameBoost
{
	public enum MessageType
	{
		UnknownMessageType = 0,
		GameCreationCommand = 3,
		GameActionCommand = 4,
		GameCommandResponse = 5,
		ExceptionResponse = 6,
		CheckMailboxCommand = 7,
		CheckMailboxResponse = 8,
		GetGameSummariesCommand = 9,
		GetGameSummariesResponse = 10,
		PastMaxMessageTypeValue = 11
	}
}
