// Stands in for the SmartFox 2X C# client's wire protocol: one message (command + SFSObject) per line of JSON.
using System.IO;
using System.Text;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace Sfs2X.Core
{
    /// <summary>
    /// A line is {"c":command,"p":{key:[type,value],...}}. The type tag keeps each value's type across
    /// the round trip: "i" int, "l" long, "f" float, "b" bool, "s" string, "o" SFSObject, "a" SFSArray.
    /// </summary>
    public class Message
    {
        public readonly string Command;
        public readonly SFSObject Params;

        public Message(string command, SFSObject parameters)
        {
            Command = command;
            Params = parameters ?? new SFSObject();
        }

        public string ToLine()
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms))
            {
                w.WriteStartObject();
                w.WriteString("c", Command);
                w.WritePropertyName("p");
                WriteObject(w, Params);
                w.WriteEndObject();
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static Message Parse(string line)
        {
            using (var doc = JsonDocument.Parse(line))
            {
                var root = doc.RootElement;
                return new Message(root.GetProperty("c").GetString(), ReadObject(root.GetProperty("p")));
            }
        }

        static void WriteObject(Utf8JsonWriter w, SFSObject o)
        {
            w.WriteStartObject();
            foreach (var key in o.GetKeys())
            {
                w.WritePropertyName(key);
                WriteValue(w, o.Get(key));
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v)
        {
            w.WriteStartArray();
            switch (v)
            {
                case int i: w.WriteStringValue("i"); w.WriteNumberValue(i); break;
                case long l: w.WriteStringValue("l"); w.WriteNumberValue(l); break;
                case float f: w.WriteStringValue("f"); w.WriteNumberValue((double)f); break;
                case bool b: w.WriteStringValue("b"); w.WriteBooleanValue(b); break;
                case string s: w.WriteStringValue("s"); w.WriteStringValue(s); break;
                case SFSObject o: w.WriteStringValue("o"); WriteObject(w, o); break;
                case SFSArray a:
                    w.WriteStringValue("a");
                    w.WriteStartArray();
                    foreach (var item in a.items) WriteValue(w, item);
                    w.WriteEndArray();
                    break;
                // Any value without one of the seven tags, such as the double, short or byte array
                // the real client's SFSObject can carry, is written as null under tag "n" and read
                // back as null, while the real binary protocol keeps those types.
                default: w.WriteStringValue("n"); w.WriteNullValue(); break;
            }
            w.WriteEndArray();
        }

        static SFSObject ReadObject(JsonElement e)
        {
            var o = new SFSObject();
            foreach (var p in e.EnumerateObject()) o.Put(p.Name, ReadValue(p.Value));
            return o;
        }

        static object ReadValue(JsonElement e)
        {
            var v = e[1];
            switch (e[0].GetString())
            {
                case "i": return v.GetInt32();
                case "l": return v.GetInt64();
                case "f": return (float)v.GetDouble();
                case "b": return v.GetBoolean();
                case "s": return v.GetString();
                case "o": return ReadObject(v);
                case "a":
                    var a = new SFSArray();
                    foreach (var item in v.EnumerateArray()) a.items.Add(ReadValue(item));
                    return a;
                default: return null;
            }
        }
    }
}
