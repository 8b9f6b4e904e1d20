/// <summary>
/// Marks the service interfaces that ServiceLocator registers and resolves.
/// </summary>
public interface IService
{
}
