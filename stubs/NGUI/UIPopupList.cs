// Replacement for NGUI: UIPopupList, a choice among items that reports each change.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    /// <summary>
    /// The list whose onChange is running.
    /// </summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField]
    private string mValue;

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}
