// Stand-in for NGUI's EventDelegate: a callback that two instances match by target and method.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        callback();
    }

    /// <summary>
    /// There are no one-shot delegates here; NGUI's Execute also removes delegates marked oneShot
    /// after running them.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate item in new List<EventDelegate>(list))
        {
            item.Execute();
        }
    }

    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        return other != null && other.callback.Target == callback.Target && other.callback.Method == callback.Method;
    }

    public override int GetHashCode()
    {
        return callback.Method.GetHashCode();
    }
}
