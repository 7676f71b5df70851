/*
 * Wraps Json.NET conversion. The generic Deserialize lets reader errors propagate, while the Type
 * overload turns a JsonReaderException into null.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// Json serialization based on Json.NET
/// </summary>
internal sealed class JsonStorage : IJsonSerializer
{
    public T Deserialize<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    }

    public object Deserialize(string json, Type type)
    {
        try
        {
            return JsonConvert.DeserializeObject(json, type);
        }
        catch (JsonReaderException)
        {
            return null;
        }
    }

    public string Serialize(object value)
    {
        // Null members and members equal to their default value, such as 0 or false, are left out
        // of the output.
        return JsonConvert.SerializeObject(value, new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore
        });
    }
}
