// Replacement for SimpleJSON: the few node types GameProgressManager uses (JSON.Parse, JSONClass,
// the node indexer, Value, AsInt, AsBool, AsFloat, string conversion). Parsing and writing are
// handed on to System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>
		/// Parses a JSON object. A text that is not an object throws.
		/// </summary>
		public static JSONNode Parse(string text)
		{
			return new JSONClass((JsonObject) JsonNode.Parse(text));
		}
	}

	/// <summary>
	/// One value of a parsed or built document.
	/// </summary>
	public class JSONNode
	{
		protected JsonNode node;

		public JSONNode(JsonNode node)
		{
			this.node = node;
		}

		/// <summary>
		/// A missing key gives null.
		/// </summary>
		public JSONNode this[string key]
		{
			get
			{
				JsonObject obj = node as JsonObject;
				JsonNode child = obj == null ? null : obj[key];
				return child == null ? null : new JSONNode(child);
			}
		}

		/// <summary>
		/// A string value as it is; numbers and booleans as their JSON text.
		/// </summary>
		public string Value
		{
			get
			{
				JsonValue value = node as JsonValue;
				string text;
				if (value != null && value.TryGetValue<string>(out text))
				{
					return text;
				}
				return node.ToJsonString();
			}
		}

		// Numbers are read in the current culture, the one GameProgressManager writes them in.
		public int AsInt
		{
			get
			{
				int result;
				return int.TryParse(Value, out result) ? result : 0;
			}
		}

		public float AsFloat
		{
			get
			{
				float result;
				return float.TryParse(Value, out result) ? result : 0f;
			}
		}

		public bool AsBool
		{
			get
			{
				bool result;
				return bool.TryParse(Value, out result) ? result : AsInt != 0;
			}
		}

		public static implicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}

		/// <summary>
		/// The JSON text, with no more escaping than JSON needs.
		/// </summary>
		public override string ToString()
		{
			return node.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		}
	}

	/// <summary>
	/// A JSON object: the node that JSON.Parse answers, and the one that is built with Add.
	/// </summary>
	public class JSONClass : JSONNode
	{
		public JSONClass() : base(new JsonObject())
		{
		}

		public JSONClass(JsonObject node) : base(node)
		{
		}

		public void Add(string key, string value)
		{
			((JsonObject) node)[key] = value;
		}
	}
}
