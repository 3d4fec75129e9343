// Stand-in for MiniJSON (the small JSON helper shipped with the Prime31 plugins): jsonDecode gives Hashtable /
// ArrayList / double / string / bool / null (null also for malformed input); jsonEncode writes those back, plus any
// other dictionary or list, numbers and, for anything else, its ToString() as a string. Parsing is System.Text.Json's.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public partial class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null) return null;
        try
        {
            using (var doc = JsonDocument.Parse(json))
            {
                return Convert(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object Convert(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                var table = new Hashtable();
                foreach (var p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
                return table;
            case JsonValueKind.Array:
                var list = new ArrayList();
                foreach (var item in e.EnumerateArray()) list.Add(Convert(item));
                return list;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    public static string jsonEncode(object json)
    {
        using (var stream = new MemoryStream())
        {
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(writer, json);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private static void Write(Utf8JsonWriter w, object value)
    {
        switch (value)
        {
            case null: w.WriteNullValue(); break;
            case string s: w.WriteStringValue(s); break;
            case bool b: w.WriteBooleanValue(b); break;
            case IDictionary d:
                w.WriteStartObject();
                foreach (DictionaryEntry entry in d)
                {
                    w.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
                break;
            case IEnumerable items:
                w.WriteStartArray();
                foreach (var item in items) Write(w, item);
                w.WriteEndArray();
                break;
            case IConvertible n when IsNumber(n):
                w.WriteNumberValue(System.Convert.ToDouble(n, CultureInfo.InvariantCulture));
                break;
            default: w.WriteStringValue(value.ToString()); break;
        }
    }

    private static bool IsNumber(IConvertible n)
    {
        var code = n.GetTypeCode();
        return code >= TypeCode.SByte && code <= TypeCode.Decimal;
    }
}
