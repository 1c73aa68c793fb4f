// Stands in for the LitJson copy bundled with the SmartFox 2X C# client: JsonData over the LitJson package's JsonData.
namespace SFSLitJson
{
    public class JsonData
    {
        readonly LitJson.JsonData data;

        JsonData(LitJson.JsonData data) { this.data = data; }

        internal static JsonData Wrap(LitJson.JsonData data) => data == null ? null : new JsonData(data);

        public JsonData this[string key] => Wrap(data[key]);
        public JsonData this[int index] => Wrap(data[index]);
        public int Count => data.Count;
        public bool IsArray => data.IsArray;

        // The casts are LitJson's: strict, so (double) on a JSON integer throws InvalidCastException.
        public static explicit operator int(JsonData j) => (int)j.data;
        public static explicit operator double(JsonData j) => (double)j.data;
        public static explicit operator bool(JsonData j) => (bool)j.data;
        public static explicit operator string(JsonData j) => (string)j.data;
        public static implicit operator JsonData(string s) => new JsonData(new LitJson.JsonData(s));

        public override string ToString() => data.ToString();
    }
}
