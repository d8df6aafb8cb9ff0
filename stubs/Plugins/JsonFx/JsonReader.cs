// Stand-in for JsonFx.Json.JsonReader: hands the text on to System.Text.Json, giving plain objects as JsonFx does.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace JsonFx.Json
{
	/// <summary>
	/// Parses with System.Text.Json into dictionaries, object arrays, strings, int, long or double
	/// numbers and bools; returns that if it is a T, else JsonSerializer's T.
	/// </summary>
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			using (JsonDocument document = JsonDocument.Parse(value))
			{
				object plain = ToPlain(document.RootElement);
				if (plain == null)
				{
					return default(T);
				}
				if (typeof(T).IsInstanceOfType(plain))
				{
					return (T)plain;
				}
			}
			return JsonSerializer.Deserialize<T>(value);
		}

		static object ToPlain(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> map = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						map[property.Name] = ToPlain(property.Value);
					}
					return map;
				case JsonValueKind.Array:
					List<object> items = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						items.Add(ToPlain(item));
					}
					return items.ToArray();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					int i;
					long l;
					if (element.TryGetInt32(out i))
					{
						return i;
					}
					if (element.TryGetInt64(out l))
					{
						return l;
					}
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
