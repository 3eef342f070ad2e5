// Stands in for the MiniJSON helper, handing on to System.Text.Json (Hashtable for objects, ArrayList for arrays).
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJSON
{
    // objects become Hashtable, arrays ArrayList, numbers double; null when the text is not JSON
    public static object JsonDecode(string json)
    {
        if (json == null)
            return null;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return Decode(doc.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    // null when the value holds something JSON can't (as MiniJSON does)
    public static string JsonEncode(object json)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                if (!Encode(writer, json))
                    return null;
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private static object Decode(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject())
                    table[p.Name] = Decode(p.Value);
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(Decode(item));
                return list;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    /// <summary>
    /// Only null, strings, dictionaries and lists are written here: a number, a bool or any other
    /// value makes this return false, so JsonEncode gives null, while MiniJSON writes numbers and
    /// true or false.
    /// </summary>
    private static bool Encode(Utf8JsonWriter w, object value)
    {
        if (value == null)
            w.WriteNullValue();
        else if (value is string)
            w.WriteStringValue((string)value);
        else if (value is IDictionary)
        {
            w.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                w.WritePropertyName(entry.Key.ToString());
                if (!Encode(w, entry.Value))
                    return false;
            }
            w.WriteEndObject();
        }
        else if (value is IList)
        {
            w.WriteStartArray();
            foreach (object item in (IList)value)
                if (!Encode(w, item))
                    return false;
            w.WriteEndArray();
        }
        else
            return false;
        return true;
    }
}
