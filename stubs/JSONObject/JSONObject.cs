// Stand-in for the JSONObject library (a JSON value: object, array, string, number, bool or null); parsing is done by System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	// The text of a string value, else null.
	public string str;
	// A number value, else 0.
	public float n;
	// The items of an array, or the values of an object (in the order of their keys); else null.
	public List<JSONObject> list;

	List<string> keys;
	readonly JsonElement element;

	public JSONObject(string json) : this(ParseRoot(json))
	{
	}

	JSONObject(JsonElement element)
	{
		this.element = element;
		switch (element.ValueKind) {
		case JsonValueKind.String:
			str = element.GetString();
			break;
		case JsonValueKind.Number:
			n = element.GetSingle();
			break;
		case JsonValueKind.Array:
			list = new List<JSONObject>();
			foreach (JsonElement item in element.EnumerateArray()) {
				list.Add(new JSONObject(item));
			}
			break;
		case JsonValueKind.Object:
			list = new List<JSONObject>();
			keys = new List<string>();
			foreach (JsonProperty property in element.EnumerateObject()) {
				keys.Add(property.Name);
				list.Add(new JSONObject(property.Value));
			}
			break;
		}
	}

	static JsonElement ParseRoot(string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json)) {
			return document.RootElement.Clone();
		}
	}

	// The value of a field of an object; null when absent or when this is not an object.
	public JSONObject this[string key]
	{
		get {
			int index = keys == null ? -1 : keys.IndexOf(key);
			return index < 0 ? null : list[index];
		}
	}

	public bool HasField(string key)
	{
		return this[key] != null;
	}

	// The value as JSON text.
	public override string ToString()
	{
		return element.GetRawText();
	}
}
