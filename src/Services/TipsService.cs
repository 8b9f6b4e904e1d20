/*
 * Each step's completed flag is a bool setting under TipsStep plus the step number; a step never
 * set reads as not completed, so its hint shows.
 */
namespace Services
{
    /// <summary>
    /// Tutorial steps, each kept in settings as a completed flag.
    /// </summary>
    public class TipsService : ITipsService
    {
        private readonly ISettingsService _settings;

        public TipsService()
        {
            _settings = ServiceLocator.Get<ISettingsService>();
        }

        public bool ShouldShowHint(int step)
        {
            return !IsStepCompleted(step);
        }

        public bool IsStepCompleted(int step)
        {
            return _settings.Get(StepKey(step), false);
        }

        public void CompleteStep(int step)
        {
            _settings.Set(StepKey(step), true);
        }

        public void InCompletedStep(int step)
        {
            // Writes false rather than deleting the key, which reads the same as never completed.
            _settings.Set(StepKey(step), false);
        }

        public string GetHintLocalKey(int step)
        {
            // The hint's text key, Tip plus the step, differs from the settings key.
            return string.Format("Tip{0}", step);
        }

        private static string StepKey(int step)
        {
            return string.Format("TipsStep{0}", step);
        }
    }
}
