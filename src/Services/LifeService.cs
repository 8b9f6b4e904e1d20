using System;
using System.Linq;

namespace Services
{
    /// <summary>
    /// Energy kept in settings, capped at MaxEnergyCount and refilled one per interval by ENERGY
    /// triggers; unlimited energy lasts until a stored moment that an UNLIMITED_ENERGY trigger ends.
    /// </summary>
    public class LifeService : ILifeService
    {
        private const string EnergyKey = "Energy";
        private const string MaxEnergyKey = "MaxEnergy";
        private const string UnlimitedEndKey = "UnlimitedEnergyEnd";
        private const int DefaultMaxEnergy = 5;
        private static readonly TimeSpan EnergyInterval = TimeSpan.FromMinutes(30);

        private readonly ISettingsService _settings;
        private readonly ISceduleService _sceduler;
        private readonly IDialogService _dialogs;
        private readonly TriggerTypeAction _energyAction;
        private readonly TriggerTypeAction _unlimitedAction;

        public LifeService()
        {
            _settings = ServiceLocator.Get<ISettingsService>();
            _sceduler = ServiceLocator.Get<ISceduleService>();
            _dialogs = ServiceLocator.Get<IDialogService>();
            _energyAction = new TriggerTypeAction(TimeTriggerType.ENERGY, TimeTriggerAction.ON_COMPLETED, () => AddEnergy(1));
            _unlimitedAction = new TriggerTypeAction(TimeTriggerType.UNLIMITED_ENERGY, TimeTriggerAction.ON_COMPLETED, OnUnlimitedEnergyTimer);
        }

        public Action<int> TakeEnergyAction { get; set; }
        public Action<int> AddEnergyAction { get; set; }
        public Action OnDisableUnlimitedEnergy { get; set; }

        public int MaxEnergyCount
        {
            get { return _settings.Get(MaxEnergyKey, DefaultMaxEnergy); }
            set { _settings.Set(MaxEnergyKey, value); }
        }

        public bool IsUnlimitedEnergy
        {
            get { return DateTime.Now < _settings.Get(UnlimitedEndKey, DateTime.MinValue); }
            set
            {
                _sceduler.RemoveAllTriggersByType(TimeTriggerType.UNLIMITED_ENERGY);
                _settings.Set(UnlimitedEndKey, value ? DateTime.MaxValue : DateTime.MinValue);
            }
        }

        /// <summary>
        /// Free while energy is unlimited.
        /// </summary>
        public void TakeEnergy(int count)
        {
            if (IsUnlimitedEnergy)
                return;
            SetCurrentEnergy(Math.Max(0, GetCurrentEnergy() - count));
            TakeEnergyAction?.Invoke(count);
            ProofEnergy();
        }

        public int GetCurrentEnergy()
        {
            return _settings.Get(EnergyKey, MaxEnergyCount);
        }

        public void SetCurrentEnergy(int count)
        {
            _settings.Set(EnergyKey, count);
        }

        /// <summary>
        /// Capped at the max; extra energy above the max is kept.
        /// </summary>
        public void AddEnergy(int count)
        {
            var current = GetCurrentEnergy();
            SetCurrentEnergy(Math.Max(current, Math.Min(MaxEnergyCount, current + count)));
            AddEnergyAction?.Invoke(count);
            ProofEnergy();
        }

        public void FillMaxEnergy()
        {
            SetCurrentEnergy(MaxEnergyCount);
            ProofEnergy();
        }

        public bool EnergyIsFull()
        {
            return GetCurrentEnergy() >= MaxEnergyCount;
        }

        /// <summary>
        /// A new period is added to what is left of the current one.
        /// </summary>
        public void EnableUnlimitedEnergy(TimeSpan timeOfUnlimitedEnergy)
        {
            var now = DateTime.Now;
            var end = (IsUnlimitedEnergy ? _settings.Get(UnlimitedEndKey, now) : now) + timeOfUnlimitedEnergy;
            _settings.Set(UnlimitedEndKey, end);
            _sceduler.RemoveAllTriggersByType(TimeTriggerType.UNLIMITED_ENERGY);
            _sceduler.Scedule(new TimeTrigger(now, end - now, TimeTriggerType.UNLIMITED_ENERGY));
        }

        public void AddExtraEnergy(int count)
        {
            SetCurrentEnergy(GetCurrentEnergy() + count);
            AddEnergyAction?.Invoke(count);
            ProofEnergy();
        }

        /// <summary>
        /// Subscribes this service to its triggers (once, however often it is called) and restarts
        /// the refill timer if energy is not full.
        /// </summary>
        public void CheckNotifications()
        {
            _sceduler.Unsubscribe(_energyAction);
            _sceduler.Unsubscribe(_unlimitedAction);
            _sceduler.Subscribe(_energyAction);
            _sceduler.Subscribe(_unlimitedAction);
            ProofEnergy();
        }

        public bool IsFullEnergyWithShowDialog()
        {
            if (!EnergyIsFull())
                return false;
            ShowMessage("EnergyIsFull");
            return true;
        }

        /// <summary>
        /// The energy comes one per interval after the refills already scheduled.
        /// </summary>
        public void DelayedAddEnergy(int count)
        {
            var from = _sceduler.GetTriggers(TimeTriggerType.ENERGY)
                .Select(t => new DateTime(t.StartTime + t.Interval))
                .DefaultIfEmpty(DateTime.Now).Max();
            for (int i = 1; i <= count; i++)
                _sceduler.Scedule(new TimeTrigger(from, TimeSpan.FromTicks(EnergyInterval.Ticks * i), TimeTriggerType.ENERGY));
        }

        /// <summary>
        /// Full energy drops the refill timers; otherwise one refill is kept scheduled for each
        /// missing energy, one interval after another, so time away refills them all.
        /// </summary>
        public void ProofEnergy()
        {
            var missing = MaxEnergyCount - GetCurrentEnergy() - _sceduler.GetTriggers(TimeTriggerType.ENERGY).Count;
            if (EnergyIsFull())
                _sceduler.RemoveAllTriggersByType(TimeTriggerType.ENERGY);
            else if (missing > 0)
                DelayedAddEnergy(missing);
        }

        private void OnUnlimitedEnergyTimer()
        {
            if (IsUnlimitedEnergy)
                return;
            ShowMessage("UnlimitedEnergyEnded");
            OnDisableUnlimitedEnergy?.Invoke();
        }

        private void ShowMessage(string messageKey)
        {
            var dialog = _dialogs.Open<CommonDialog>();
            dialog.SetText(messageKey, "OK");
            dialog.ShowIcon(ItemIcon.LifeIcon);
        }
    }
}
