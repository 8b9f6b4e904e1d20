/// <summary>
/// Serializes and deserializes through a new instance of the serializer type on every call, so no
/// serializer state carries between calls.
/// </summary>
public class SerializeFactory<TISerializer> where TISerializer : ISerializer, new()
{
    public static string Serialize<T>(T obj)
    {
        var serializer = CreateSerializer();

        return serializer.Serialize(obj);
    }

    public static T Deserialize<T>(string serialized)
    {
        var serializer = CreateSerializer();

        return serializer.Deserialize<T>(serialized);
    }

    private static TISerializer CreateSerializer()
    {
        return new TISerializer();
    }
}
