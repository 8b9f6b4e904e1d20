/*
 * Declares scheduling of time triggers: adding, refreshing, querying and removing them by type,
 * subscribing actions, and an IEnumerator that checks triggers step by step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Interface for scedule system
/// </summary>
public interface ISceduleService : IService
{
    void Scedule(TimeTrigger trigger);
    void RefreshTriggers();
    List<TimeTrigger> GetTriggers(TimeTriggerType type);
    void RemoveTriggers(List<TimeTrigger> triggers);
    void Subscribe(TriggerTypeAction action);
    void Unsubscribe(TriggerTypeAction action);
    void RemoveAllTriggersByType(TimeTriggerType type);
    IEnumerator CheckTriggers();
}
