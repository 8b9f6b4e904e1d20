/*
 * Loads the trigger collection from settings once and writes the whole collection back after every
 * add or removal. Other services subscribe actions for a trigger type and action kind.
 * CheckTriggers, once a caller starts it as a coroutine, polls every second in real time,
 * unaffected by the game's time scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// Time triggers kept as JSON in settings. CheckTriggers, run as a coroutine, fires every due
    /// trigger once (ON_COMPLETED) and removes it, and ticks ON_TIMER_UPDATE for the pending ones.
    /// </summary>
    public class SceduleService : ISceduleService
    {
        private const string TriggersKey = "TimeTriggers";
        private const float CheckInterval = 1f;

        private readonly ISettingsService _settings;
        private readonly TimeTriggerCollection _triggers;
        private readonly List<TriggerTypeAction> _actions = new List<TriggerTypeAction>();

        public SceduleService()
        {
            _settings = ServiceLocator.Get<ISettingsService>();
            // Without a stored collection a new empty one is used; it is first saved at the first
            // change.
            _triggers = _settings.Get(TriggersKey, new TimeTriggerCollection());
            RefreshTriggers();
        }

        public void Scedule(TimeTrigger trigger)
        {
            _triggers.Triggers.Add(trigger);
            Save();
        }

        public void RefreshTriggers()
        {
            foreach (var trigger in _triggers.Triggers)
                trigger.Calculate(DateTime.Now);
        }

        public List<TimeTrigger> GetTriggers(TimeTriggerType type)
        {
            // A new list, so callers may pass it to RemoveTriggers while the stored list changes.
            return _triggers.Triggers.Where(t => t.type == type).ToList();
        }

        public void RemoveTriggers(List<TimeTrigger> triggers)
        {
            _triggers.Triggers.RemoveAll(triggers.Contains);
            Save();
        }

        public void Subscribe(TriggerTypeAction action)
        {
            // Adding an action twice makes it fire twice; LifeService.CheckNotifications
            // unsubscribes first.
            _actions.Add(action);
        }

        public void Unsubscribe(TriggerTypeAction action)
        {
            // Matches by ID, so any action with that ID goes, not only this instance.
            _actions.RemoveAll(a => a.ID == action.ID);
        }

        public void RemoveAllTriggersByType(TimeTriggerType type)
        {
            RemoveTriggers(GetTriggers(type));
        }

        public IEnumerator CheckTriggers()
        {
            while (true)
            {
                RefreshTriggers();
                // Due triggers leave the list before their actions run, so an action may schedule
                // the next one.
                var due = _triggers.Triggers.Where(t => t.IsCompleted).OrderBy(t => t.StartTime + t.Interval).ToList();
                if (due.Count > 0)
                    RemoveTriggers(due);
                foreach (var trigger in due)
                    Fire(trigger.type, TimeTriggerAction.ON_COMPLETED);
                // Fires once per trigger type still pending, not once per trigger; the list is
                // copied so actions may change triggers meanwhile.
                foreach (var type in _triggers.Triggers.Select(t => t.type).Distinct().ToList())
                    Fire(type, TimeTriggerAction.ON_TIMER_UPDATE);
                yield return new WaitForSecondsRealtime(CheckInterval);
            }
        }

        private void Fire(TimeTriggerType type, TimeTriggerAction actionType)
        {
            // Copied first, so an action that subscribes or unsubscribes while firing does not
            // break the loop.
            foreach (var action in _actions.Where(a => a.type == type && a.actionType == actionType).ToList())
                action.action();
        }

        private void Save()
        {
            _settings.Set(TriggersKey, _triggers);
        }
    }
}
