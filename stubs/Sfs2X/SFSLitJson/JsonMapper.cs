// Stands in for the LitJson copy bundled with the SmartFox 2X C# client (namespace SFSLitJson); hands on to the LitJson package.
namespace SFSLitJson
{
    public static class JsonMapper
    {
        public static JsonData ToObject(string json) => JsonData.Wrap(LitJson.JsonMapper.ToObject(json));
        public static T ToObject<T>(string json) => LitJson.JsonMapper.ToObject<T>(json);
        public static string ToJson(object obj) => LitJson.JsonMapper.ToJson(obj);
    }
}
