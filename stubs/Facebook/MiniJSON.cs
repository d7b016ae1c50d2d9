// Stand-in for Facebook.MiniJSON, the JSON helper shipped with the Facebook SDK for Unity; the work is done by System.Text.Json.
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Dictionaries, lists, strings, numbers, bools and null to JSON text.
		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value);
		}
	}
}
