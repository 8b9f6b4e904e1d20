using UnityEngine;

/// <summary>
/// JSON through the engine's JsonUtility: public fields of [Serializable] classes.
/// </summary>
public class JsonSerializer : ISerializer
{
    public string Serialize(object obj)
    {
        return JsonUtility.ToJson(obj);
    }

    public T Deserialize<T>(string serialized)
    {
        return JsonUtility.FromJson<T>(serialized);
    }
}
