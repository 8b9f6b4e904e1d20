/*
 * Defines time triggers that complete once StartTime plus Interval has passed. Both values are
 * stored as ticks so they serialize as plain numbers. It also defines a list wrapper for
 * serializing a set of triggers and a record pairing a trigger type with an action under its own
 * Guid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TimeTriggerCollection
{
    public List<TimeTrigger> Triggers = new List<TimeTrigger>();
}

[System.Serializable]
public class TimeTrigger
{
    public long StartTime;

    public long Interval;

    /// <summary>
    /// It is not serialized, so it stays zero on a deserialized trigger until Calculate runs.
    /// </summary>
    [NonSerialized]
    public TimeSpan TimeToAction;

    public TimeTriggerType type;

    public bool IsCompleted;
    public TimeTrigger() { }
    public TimeTrigger(DateTime startTime, TimeSpan interval, TimeTriggerType type)
    {
        this.StartTime = startTime.Ticks;
        this.Interval = interval.Ticks;
        this.type = type;
        TimeToAction = CalcTimeToAction(DateTime.Now);
    }

    public TimeTriggerType GetTriggerType()
    {
        return type;
    }

    public TimeSpan CalcTimeToAction(DateTime currentTime)
    {
        // For a start of 10:00 and an interval of 30 minutes, 10:20 gives 10 minutes left and
        // 10:45 gives minus 15 minutes.
        return new DateTime(StartTime) + new TimeSpan(Interval) - currentTime;
    }

    public void Calculate(DateTime currentTime)
    {
        TimeToAction = CalcTimeToAction(currentTime);
        IsCompleted = TimeToAction.TotalSeconds <= 0;
    }

    public void CheckTrigger(DateTime currentTime)
    {
        var dif = CalcTimeToAction(currentTime);
        // Unlike Calculate, this leaves TimeToAction unchanged.
        IsCompleted = dif.TotalSeconds <= 0;     
    }
}

public class TriggerTypeAction
{
    public TimeTriggerType type;

    public TimeTriggerAction actionType;

    public Action action;

    public Guid ID;

    public TriggerTypeAction(TimeTriggerType type, TimeTriggerAction triggerAction, Action action)
    {
        // A fresh Guid keeps two registrations of the same type and action distinguishable.
        ID = Guid.NewGuid();
        this.type = type;
        this.action = action;
        this.actionType = triggerAction;
    }
}
