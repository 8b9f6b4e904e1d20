/// <summary>
/// Interface for tips service
/// </summary>
public interface ITipsService : IService
{
    /// <summary>
    /// Every member identifies a hint by the same integer step number.
    /// </summary>
    bool ShouldShowHint(int step);
    bool IsStepCompleted(int step);
    void CompleteStep(int step);
    void InCompletedStep(int step);
    string GetHintLocalKey(int step);
}
