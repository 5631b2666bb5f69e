/*
 * Holds named configuration objects parsed from JSON strings and keeps them current as updates
 * arrive. The constructor seeds the table from defaults, OnSecureConfigsFound merges a batch
 * payload through ParseMultiple, and GetConfig reads by name. Reads and updates share one lock. A
 * batch is applied only when all its entries parse, and a payload identical to the last one
 * applied is skipped. Error reports are decoded but leave stored values as they are.
 */
using System.Collections.Generic;
using ValdeFen.GameBoost.MiniJSON;

namespace ValdeFen.GameBoost
{
    public class JsonSecureConfig
    {
        private enum AvailabilityState
        {
            Uninitialized,
            FactoryValues,
            OfflineValuesOnly,
            OnlineValue
        }

        /// <summary>
        /// Holds the last payload that was applied in full; a failed batch does not set it, so the
        /// same text is parsed again if it arrives again.
        /// </summary>
        private string _lastConfigsJson;

        /// <summary>
        /// Maps config name to parsed object; a name whose text was null or empty maps to null.
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> _parsedValues = new Dictionary<string, Dictionary<string, object>>();

        private object _lock = new object();


        /// <summary>
        /// Each default string is parsed once, and an empty value stores null under its name.
        /// </summary>
        public JsonSecureConfig(Dictionary<string, string> defaultConfigs)
        {
            foreach (KeyValuePair<string, string> c in defaultConfigs)
            {
                _parsedValues[c.Key] = Parse(c.Value);
            }
        }

        /// <summary>
        /// Returns null both for an unknown name and for one whose text was empty. The stored
        /// dictionary itself is returned, so changes the caller makes alter the table.
        /// </summary>
        public Dictionary<string, object> GetConfig(string configName)
        {
            lock (_lock)
            {
                _parsedValues.TryGetValue(configName, out var value);
                return value;
            }
        }

        public void OnSecureConfigsFound(string multipleConfigsJson)
        {
            lock (_lock)
            {
                // The comparison comes first, so an unchanged payload is not parsed again.
                if (multipleConfigsJson != _lastConfigsJson && ParseMultiple(multipleConfigsJson))
                {
                    _lastConfigsJson = multipleConfigsJson;
                }
            }
        }

        public void OnSecureConfigError(string errorJson)
        {
            lock (_lock)
            {
                Dictionary<string, object> error = (Dictionary<string, object>)Json.Deserialize(errorJson);
                // MiniJSON yields JSON integers as long, so both fields are unboxed as long before
                // being compared or narrowed.
                bool fromNetwork = ((long)error["fromNetwork"] != 0);
                int resultCode = (int)(long)error["resultCode"];
                if (fromNetwork)
                {
                    return;
                }
                switch ((GameBoostPlugin.ResultCode)resultCode)
                {
                    case GameBoostPlugin.ResultCode.DataAbsent:
                    case GameBoostPlugin.ResultCode.EmptyCache:
                    case GameBoostPlugin.ResultCode.NoCacheFile:
                    case GameBoostPlugin.ResultCode.CacheFileError:
                    case GameBoostPlugin.ResultCode.CorruptCache:
                    case GameBoostPlugin.ResultCode.OldCache:
                        break;
                }
            }
        }

        /// <summary>
        /// Expects {"values":[{name:text},...]}, and the break means only the first pair of each
        /// item is read. Results are staged in parsedConfigs and copied into _parsedValues only
        /// after all entries parse, so one bad entry leaves every stored value as it was. Names
        /// missing from the batch keep their old values. Example:
        /// {"values":[{"a":"{\"x\":1}"},{"b":""}]} returns false and changes nothing, while with
        /// "b":"{}" both a and b are replaced.
        /// </summary>
        private bool ParseMultiple(string multipleConfigs)
        {
            if (!string.IsNullOrEmpty(multipleConfigs))
            {
                var root = (Dictionary<string, object>)Json.Deserialize(multipleConfigs);
                var values = (List<object>)root["values"];
                var parsedConfigs = new Dictionary<string, Dictionary<string, object>>();
                foreach (object item in values)
                {
                    foreach (KeyValuePair<string, object> current in (Dictionary<string, object>)item)
                    {
                        string key = current.Key;
                        var text = (string)current.Value;
                        var config = Parse(text);
                        if (config == null)
                        {
                            return false;
                        }
                        parsedConfigs[key] = config;
                        break;
                    }
                }
                foreach (KeyValuePair<string, Dictionary<string, object>> parsed in parsedConfigs)
                {
                    _parsedValues[parsed.Key] = parsed.Value;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null or empty input gives null without calling the parser; text that decodes to a JSON
        /// value other than an object makes the cast throw.
        /// </summary>
        private static Dictionary<string, object> Parse(string strVal)
        {
            Dictionary<string, object> result = null;
            if (!string.IsNullOrEmpty(strVal))
            {
                result = (Dictionary<string, object>)Json.Deserialize(strVal);
            }
            return result;
        }
    }
}
