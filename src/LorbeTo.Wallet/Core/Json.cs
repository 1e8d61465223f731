using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

/// <summary>
/// A JSON value (object, array, string, number, ...) over Newtonsoft's JToken.
/// </summary>
public interface IJsonValue
{
    JToken Token { get; }

    T ToObject<T>()
    {
        return this.Token.ToObject<T>(Newtonsoft.Json.JsonSerializer.Create(JsonSerializer.Settings));
    }

    static IJsonValue Create(string value)
    {
        return JsonQuery.Wrap(new JValue(value));
    }

    static IJsonValue Create(long value)
    {
        return JsonQuery.Wrap(new JValue(value));
    }
}

public sealed class JsonObject : IJsonValue
{
    private readonly JObject m_Object;

    public JsonObject() : this(new JObject())
    {
    }

    internal JsonObject(JObject value)
    {
        this.m_Object = value;
    }

    public JToken Token => this.m_Object;

    public IJsonValue this[string name]
    {
        set => this.m_Object[name] = value == null ? JValue.CreateNull() : value.Token;
    }

    public static JsonObject Parse(string json)
    {
        return new JsonObject(JObject.Parse(json));
    }

    public IJsonValue GetValue(string name, StringComparison comparison)
    {
        return JsonQuery.Wrap(this.m_Object.GetValue(name, comparison));
    }
}

public sealed class JsonArray : IJsonValue, IEnumerable<IJsonValue>
{
    private readonly JArray m_Array;

    public JsonArray() : this(new JArray())
    {
    }

    internal JsonArray(JArray value)
    {
        this.m_Array = value;
    }

    public JToken Token => this.m_Array;

    public void Add(IJsonValue value)
    {
        this.m_Array.Add(value == null ? JValue.CreateNull() : value.Token);
    }

    public IEnumerator<IJsonValue> GetEnumerator()
    {
        foreach (JToken token in this.m_Array)
        {
            yield return JsonQuery.Wrap(token);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}

public static class JsonQuery
{
    public static T FirstValue<T>(IEnumerable<IJsonValue> values)
    {
        foreach (IJsonValue value in values)
        {
            return value == null ? default(T) : value.ToObject<T>();
        }

        return default(T);
    }

    internal static IJsonValue Wrap(JToken token)
    {
        switch (token)
        {
            case null:
                return null;
            case JObject value:
                return new JsonObject(value);
            case JArray value:
                return new JsonArray(value);
            default:
                return new JsonScalar(token);
        }
    }

    private sealed class JsonScalar : IJsonValue
    {
        public JsonScalar(JToken token)
        {
            this.Token = token;
        }

        public JToken Token { get; }
    }
}

public static partial class DictionaryMerger
{
    /// <summary>
    /// The values a JSON path selects under the given value (none when the value is null).
    /// </summary>
    public static IEnumerable<IJsonValue> Select(IJsonValue value, string path)
    {
        if (value == null)
        {
            yield break;
        }

        foreach (JToken token in value.Token.SelectTokens(path))
        {
            yield return JsonQuery.Wrap(token);
        }
    }
}

public enum JsonFormatting
{
    None,
    Indented
}

public static class JsonSerializer
{
    internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new SerializedNameResolver() };

    /// <summary>
    /// JSON text of a JSON value as it is, or of an object by its [SerializedName] members.
    /// </summary>
    public static string Serialize(object value, JsonFormatting formatting)
    {
        Formatting textFormatting = formatting == JsonFormatting.Indented ? Formatting.Indented : Formatting.None;
        var json = value as IJsonValue;
        return json != null ? json.Token.ToString(textFormatting) : JsonConvert.SerializeObject(value, textFormatting, Settings);
    }

    /// <summary>
    /// Names members by [SerializedName]; in a [SerializableObject] type only those members count.
    /// </summary>
    private sealed class SerializedNameResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            var name = member.GetCustomAttribute<SerializedNameAttribute>();
            if (name == null)
            {
                property.Ignored |= member.DeclaringType.IsDefined(typeof(SerializableObjectAttribute), true);
                return property;
            }

            property.PropertyName = name.Name;
            if (name.Requirement == PropertyRequirement.Always)
            {
                property.Required = Required.Always;
            }

            if (name.Presence == PropertyPresence.IgnoreNull)
            {
                property.NullValueHandling = NullValueHandling.Ignore;
            }

            return property;
        }
    }
}

public enum PropertyRequirement
{
    Default,
    Always
}

public enum PropertyPresence
{
    Default,
    IgnoreNull
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public sealed class SerializedNameAttribute : Attribute
{
    public SerializedNameAttribute(string name)
    {
        this.Name = name;
    }

    public SerializedNameAttribute(string name, PropertyRequirement requirement) : this(name)
    {
        this.Requirement = requirement;
    }

    public SerializedNameAttribute(string name, PropertyPresence presence) : this(name)
    {
        this.Presence = presence;
    }

    public string Name { get; }

    public PropertyRequirement Requirement { get; }

    public PropertyPresence Presence { get; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class SerializableObjectAttribute : Attribute
{
}
