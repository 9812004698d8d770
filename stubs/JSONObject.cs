// Stand-in for JSONObject, a JSON library for Unity that no registry serves: only the members that the
// game's scripts call, written from those calls. Parsing and printing are handed to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	private Type type;
	public List<JSONObject> list;
	private List<string> keys;
	private string str;
	private double n;
	private bool b;

	public JSONObject()
	{
	}

	public JSONObject(Type type)
	{
		this.type = type;
		if (type == Type.OBJECT || type == Type.ARRAY)
		{
			list = new List<JSONObject>();
			keys = new List<string>();
		}
	}

	public JSONObject(string json)
	{
		using (var document = JsonDocument.Parse(json))
		{
			Read(document.RootElement);
		}
	}

	private void Read(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (var property in element.EnumerateObject())
				{
					keys.Add(property.Name);
					list.Add(From(property.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (var item in element.EnumerateArray())
				{
					list.Add(From(item));
				}
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = element.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				n = element.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = element.GetBoolean();
				break;
		}
	}

	private static JSONObject From(JsonElement element)
	{
		var obj = new JSONObject();
		obj.Read(element);
		return obj;
	}

	public void AddField(string name, string value) => AddField(name, new JSONObject(Type.STRING) { str = value });

	public void AddField(string name, int value) => AddField(name, new JSONObject(Type.NUMBER) { n = value });

	/// <summary>Kept as the float prints, so 0.1f is 0.1 and not 0.100000001490116.</summary>
	public void AddField(string name, float value) =>
		AddField(name, new JSONObject(Type.NUMBER) { n = double.Parse(value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) });

	public void AddField(string name, bool value) => AddField(name, new JSONObject(Type.BOOL) { b = value });

	/// <summary>
	/// Holds the object itself, not a copy; a field already there takes the new value. Anything but an
	/// object, an empty array among them, becomes an object.
	/// </summary>
	public void AddField(string name, JSONObject value)
	{
		if (type != Type.OBJECT)
		{
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
		}
		int index = keys.IndexOf(name);
		if (index >= 0)
		{
			list[index] = value ?? new JSONObject();
		} else
		{
			keys.Add(name);
			list.Add(value ?? new JSONObject());
		}
	}

	/// <summary>
	/// This stub throws on a JSONObject with no list, such as one from the empty constructor, a
	/// string or a number. The library's Add turns a non-array into an array first and skips null.
	/// </summary>
	public void Add(JSONObject obj)
	{
		list.Add(obj);
	}

	public JSONObject GetField(string name)
	{
		int index = keys == null ? -1 : keys.IndexOf(name);
		return index >= 0 ? list[index] : null;
	}

	public void GetField(out string field, string name, string fallback)
	{
		var value = GetField(name);
		field = value != null && value.type == Type.STRING ? value.str : fallback;
	}

	public void GetField(out int field, string name, int fallback)
	{
		var value = GetField(name);
		field = value != null && value.type == Type.NUMBER ? (int)value.n : fallback;
	}

	public void GetField(out bool field, string name, bool fallback)
	{
		var value = GetField(name);
		field = value != null && value.type == Type.BOOL ? value.b : fallback;
	}

	public string Print(bool pretty)
	{
		using (var stream = new MemoryStream())
		{
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				Write(writer);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private void Write(Utf8JsonWriter writer)
	{
		switch (type)
		{
			case Type.OBJECT:
				writer.WriteStartObject();
				for (int i = 0; i < list.Count; i++)
				{
					writer.WritePropertyName(keys[i]);
					list[i].Write(writer);
				}
				writer.WriteEndObject();
				break;
			case Type.ARRAY:
				writer.WriteStartArray();
				foreach (var item in list)
				{
					item.Write(writer);
				}
				writer.WriteEndArray();
				break;
			case Type.STRING:
				writer.WriteStringValue(str);
				break;
			case Type.NUMBER:
				writer.WriteNumberValue(n);
				break;
			case Type.BOOL:
				writer.WriteBooleanValue(b);
				break;
			default:
				writer.WriteNullValue();
				break;
		}
	}
}
