/*
 * Every counter is read from and written to the settings service on each access, so nothing is
 * cached here. Double time is stored as a single end moment: DoubleTimeLeft measures it from now,
 * and IsDoubleTime and AddDoubleTime build on that.
 */
using System;

namespace Services
{
    /// <summary>
    /// Score, gems, hints and bonus time kept in settings; double time lasts until a stored moment.
    /// </summary>
    public class GameInfoService : IGameInfoServices
    {
        private const string ScoreKey = "Score";
        private const string GemsKey = "Gems";
        private const string HintsKey = "Hints";
        private const string AdditionalTimeKey = "AdditionalTime";
        private const string DoubleTimeEndKey = "DoubleTimeEnd";

        private readonly ISettingsService _settings;

        public GameInfoService()
        {
            // ISettingsService must be registered with ServiceLocator before this service is made.
            _settings = ServiceLocator.Get<ISettingsService>();
        }

        public int Score
        {
            get { return _settings.Get(ScoreKey, 0); }
            set { _settings.Set(ScoreKey, value); }
        }

        public int Gems
        {
            get { return _settings.Get(GemsKey, 0); }
            set { _settings.Set(GemsKey, value); }
        }

        public int AdditionalTime
        {
            get { return _settings.Get(AdditionalTimeKey, 0); }
            set { _settings.Set(AdditionalTimeKey, value); }
        }

        public int Hints
        {
            get { return _settings.Get(HintsKey, 0); }
            set { _settings.Set(HintsKey, value); }
        }

        public bool IsDoubleTime
        {
            get { return DoubleTimeLeft > TimeSpan.Zero; }
        }

        public TimeSpan DoubleTimeLeft
        {
            get
            {
                // With no stored end, DateTime.MinValue makes the difference negative, which the
                // next line clamps to zero.
                var left = _settings.Get(DoubleTimeEndKey, DateTime.MinValue) - DateTime.Now;
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        /// <summary>
        /// The period is added to what is left of the current one.
        /// </summary>
        public void AddDoubleTime(TimeSpan timeStamp)
        {
            // Example: with 10 minutes left, adding one hour stores an end 70 minutes from now;
            // with none left, the end is one hour from now.
            _settings.Set(DoubleTimeEndKey, DateTime.Now + DoubleTimeLeft + timeStamp);
        }
    }
}
