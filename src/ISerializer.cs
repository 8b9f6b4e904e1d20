//This is a simple interface for serializing objects. 
//It allows us to change serialization systems without breaking our old code
public interface ISerializer
{
    string Serialize(object obj);

    /// <summary>
    /// The type parameter picks the result type; the input is a string such as Serialize returns.
    /// </summary>
    T Deserialize<T>(string serialized);
}
