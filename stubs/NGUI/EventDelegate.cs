// Replacement for NGUI: EventDelegate, a callback kept in the lists of onFinished/onChange.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    /// <summary>
    /// Adds the callback to the list unless it is already there; gives the list's entry for it.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate del in list)
        {
            if (del.mCallback == callback)
            {
                return del;
            }
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    /// <summary>
    /// Runs each callback in order. A callback whose object was destroyed is skipped, and the
    /// callbacks may change the list while it runs.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            UnityEngine.Object target = del.mCallback.Target as UnityEngine.Object;
            if (del.mCallback.Target is UnityEngine.Object && target == null)
            {
                continue;
            }
            del.mCallback();
        }
    }
}
