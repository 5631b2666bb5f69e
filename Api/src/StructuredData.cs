/*
 * Base for data read from JSON: Deserialize parses the text and keeps the result (dictionaries,
 * lists, strings, longs, doubles, bools) for the subclass.
 */
using ValdeFen.GameBoost.MiniJSON;

namespace Utils
{
	public class StructuredData
	{
		protected object data;
		
		public void Deserialize(string json)
		{
			data = Json.Deserialize(json);
		}
	}
}
