// Stand-in for the MiniJSON script (Sylevik.ThirdParty.MiniJSON), handing on to System.Text.Json.
// Objects come back as Hashtable, arrays as ArrayList and numbers as double, the shapes the game reads.
using System.Collections;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Sylevik.ThirdParty.MiniJSON {
	public static class Json {
		/// <summary>Parses JSON text; null when it is not valid JSON.</summary>
		public static object Deserialize(string json) {
			if (json == null) return null;
			try { return ToObject(JsonNode.Parse(json)); }
			catch (JsonException) { return null; }
		}

		static object ToObject(JsonNode node) {
			switch (node) {
				case null: return null;
				case JsonObject o:
					var table = new Hashtable();
					foreach (var pair in o) table[pair.Key] = ToObject(pair.Value);
					return table;
				case JsonArray a:
					var list = new ArrayList();
					foreach (var item in a) list.Add(ToObject(item));
					return list;
				default:
					var e = node.GetValue<JsonElement>();
					switch (e.ValueKind) {
						case JsonValueKind.Number: return e.GetDouble();
						case JsonValueKind.True: return true;
						case JsonValueKind.False: return false;
						case JsonValueKind.String: return e.GetString();
						default: return null;
					}
			}
		}

		/// <summary>Writes dictionaries, lists, strings, numbers and bools as JSON text.</summary>
		public static string Serialize(object obj) { return ToNode(obj)?.ToJsonString() ?? "null"; }

		static JsonNode ToNode(object obj) {
			switch (obj) {
				case null: return null;
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case IDictionary d:
					var o = new JsonObject();
					foreach (DictionaryEntry e in d) o[e.Key.ToString()] = ToNode(e.Value);
					return o;
				case IList l:
					var a = new JsonArray();
					foreach (var item in l) a.Add(ToNode(item));
					return a;
				case char c: return JsonValue.Create(c.ToString());
				case float f: return JsonValue.Create((double)f);
				case double _: case int _: case long _: case uint _: case ulong _: case short _: case ushort _: case byte _: case sbyte _: case decimal _:
					return JsonValue.Create(System.Convert.ToDouble(obj));
				default: return JsonValue.Create(obj.ToString());
			}
		}
	}
}
