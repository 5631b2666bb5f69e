/*
 * Builds a JSON command batch for identity game operations. Callers create command objects that
 * hold their arguments and pass any number of them to the static Serialize. Serialize asks each
 * command for a dictionary and wraps the list under a "cmds" key before handing it to MiniJSON.
 * Each command dictionary starts from a base helper that sets "cmdType" to the runtime class name,
 * and subclasses add their own keys. Commands keep references to the caller's dictionaries and
 * lists, so the output shows their contents at serialization time, not at construction.
 */
using System.Collections.Generic;
namespace ValdeFen.GameBoost
{
    public class IdentityGame
    {
        /// <summary>
        /// Names the same operations as the command classes below, but serialization takes cmdType
        /// from the class name and not from this enum, so renaming one leaves the other unchanged.
        /// </summary>
        public enum IdentityCommandType
        {
            GetState,
            SetState,
            UpdateState,
            SetGameSummary,
            SendMessages,
            SendNotifications,
            GameOver
        };
        /// <summary>
        /// Commands appear in argument order. Example: Serialize(new GetState(), new GameOver())
        /// yields {"cmds":[{"cmdType":"GetState"},{"cmdType":"GameOver"}]}, and with no arguments
        /// the result is {"cmds":[]}.
        /// </summary>
        public static string Serialize(params IdentityCommand[] cmds)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();

            List<object> cmdList = new List<object>();
            foreach (var cmd in cmds)
                cmdList.Add(cmd.Serialize());

            result["cmds"] = cmdList;
            return MiniJSON.Json.Serialize(result);
        }
        public abstract class IdentityCommand
        {
            /// <summary>
            /// Each override returns a new dictionary on every call, built from SerializationObject
            /// plus the command's own fields.
            /// </summary>
            internal abstract Dictionary<string, object> Serialize();

            protected Dictionary<string, object> SerializationObject()
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                // Type.Name of a nested class is only its simple name, such as "UpdateState",
                // without the enclosing IdentityGame.
                result["cmdType"] = GetType().Name;
                return result;
            }
        }
        public class GetState : IdentityCommand
        {
            internal override Dictionary<string, object> Serialize()
            {
                return SerializationObject();
            }
        }
        public class SetState : IdentityCommand
        {
            public Dictionary<string, object> NewVal
            {
                get;
                private set;
            }
            public SetState(Dictionary<string, object> newVal)
            {
                NewVal = newVal;
            }

            internal override Dictionary<string, object> Serialize()
            {
                var result = SerializationObject();
                // The dictionary is placed as is, so MiniJSON writes it as a nested JSON object
                // under "newVal".
                result["newVal"] = NewVal;
                return result;
            }
        }
        public class UpdateState : IdentityCommand
        {
            public string Query
            {
                get;
                private set;
            }
            public Dictionary<string, object> NewVal
            {
                get;
                private set;
            }
            public UpdateState(string query, Dictionary<string, object> newVal)
            {
                Query = query;
                NewVal = newVal;
            }

            internal override Dictionary<string, object> Serialize()
            {
                var result = SerializationObject();
                // Query is written unchanged; a null Query comes out as JSON null.
                result["query"] = Query;
                result["newVal"] = NewVal;
                return result;
            }
        }
        public class SetGameSummary : IdentityCommand
        {
            public Dictionary<string, object> Data
            {
                get;
                private set;
            }

            public List<long> PlayerIdList
            {
                get;
                private set;
            }

            public long CurrentPlayerId
            {
                get;
                private set;
            }

            public SetGameSummary(Dictionary<string, object> data, List<long> playerIdList, long currentPlayerId)
            {
                Data = data;
                PlayerIdList = playerIdList;
                CurrentPlayerId = currentPlayerId;
            }

            internal override Dictionary<string, object> Serialize()
            {
                Dictionary<string, object> result = SerializationObject();
                result["data"] = Data;
                // The wire keys differ from the property names: PlayerIdList goes out as
                // "playerList" and CurrentPlayerId as "currentPlayer".
                result["playerList"] = PlayerIdList;
                result["currentPlayer"] = CurrentPlayerId;
                return result;
            }
        }
        public class SendMessages : IdentityCommand
        {
            public List<long> TargetPlayerIds
            {
                get;
                private set;
            }

            public List<Dictionary<string, object>> Messages
            {
                get;
                private set;
            }

            public SendMessages(List<long> targetPlayerIds, List<Dictionary<string, object>> messages)
            {
                TargetPlayerIds = targetPlayerIds;
                Messages = messages;
            }

            internal override Dictionary<string, object> Serialize()
            {
                Dictionary<string, object> result = SerializationObject();
                // Targets go out as an array of numbers, and each message dictionary becomes one
                // JSON object in the "messages" array.
                result["targetPlayerIds"] = TargetPlayerIds;
                result["messages"] = Messages;
                return result;
            }
        }
        public class SendNotifications : IdentityCommand
        {
            public List<long> TargetPlayerIds
            {
                get;
                private set;
            }

            public List<Dictionary<string, object>> Notifications
            {
                get;
                private set;
            }

            public SendNotifications(List<long> targetPlayerIds, List<Dictionary<string, object>> notifications)
            {
                TargetPlayerIds = targetPlayerIds;
                Notifications = notifications;
            }

            internal override Dictionary<string, object> Serialize()
            {
                Dictionary<string, object> result = SerializationObject();
                // Same layout as SendMessages, with the list under "notifications" instead of
                // "messages".
                result["targetPlayerIds"] = TargetPlayerIds;
                result["notifications"] = Notifications;
                return result;
            }
        }
        public class GameOver : IdentityCommand
        {
            internal override Dictionary<string, object> Serialize()
            {
                return SerializationObject();
            }
        }
    };
}
