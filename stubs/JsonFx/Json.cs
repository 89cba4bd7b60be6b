// Stand-in for the JsonFx.Json library (JsonReader.Deserialize<T>, JsonWriter.Serialize), handing on to
// Newtonsoft.Json. Public fields (and properties) map to JSON keys by name, nested classes and arrays are
// followed, unknown keys are ignored, missing keys leave the member at its default. Text that is null,
// empty or not JSON gives default(T) instead of an exception; a value that does not fit its member leaves
// that member at its default. Date-like strings stay strings.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			MissingMemberHandling = MissingMemberHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			// A member whose value does not convert is skipped (left default) instead of failing the whole read.
			Error = (sender, args) => { args.ErrorContext.Handled = true; },
		});

		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return default(T);
			}
			JToken token;
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(value)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					token = JToken.ReadFrom(reader);
				}
			}
			catch (JsonException)
			{
				return default(T);
			}
			try
			{
				T result = token.ToObject<T>(serializer);
				return result == null ? default(T) : result;
			}
			catch (System.Exception)
			{
				return default(T);
			}
		}
	}

	public static class JsonWriter
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			Formatting = Formatting.None,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, settings);
		}
	}
}
