using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Finite state machine. Setting currentState starts &lt;Old&gt;_ExitState and then
/// &lt;New&gt;_EnterState as coroutines, and &lt;New&gt;_Update then runs once a frame until the
/// state changes. The methods are found by name on the subclass; a missing one is skipped.
/// </summary>
public class FSMBase : MonoBehaviour
{
    private Enum m_eState;
    private MethodInfo m_hStateUpdate;
    private IEnumerator m_hEntering;

    public Enum currentState
    {
        get { return m_eState; }
        set
        {
            // A repeated request for the state still being entered is the same transition.
            if (null != m_hEntering && Equals(m_eState, value))
            {
                return;
            }
            m_hEntering = null;

            Enum eOldState = m_eState;
            m_eState = value;

            if (null != eOldState)
            {
                IEnumerator hExit = InvokeState(eOldState + "_ExitState") as IEnumerator;
                if (null != hExit)
                {
                    StartCoroutine(hExit);
                }
            }

            m_hStateUpdate = FindStateMethod(value + "_Update");

            IEnumerator hEnter = InvokeState(value + "_EnterState") as IEnumerator;
            if (null != hEnter)
            {
                StartCoroutine(EnterState(hEnter));
            }
        }
    }

    protected void LateUpdate()
    {
        if (null != m_hStateUpdate)
        {
            m_hStateUpdate.Invoke(this, null);
        }
    }

    /// <summary>
    /// Steps the state's EnterState; a later state change stops it, so a state left while it was
    /// still being entered does not go on setting itself up.
    /// </summary>
    private IEnumerator EnterState(IEnumerator hEnter)
    {
        m_hEntering = hEnter;
        try
        {
            while (m_hEntering == hEnter && hEnter.MoveNext())
            {
                yield return hEnter.Current;
            }
        }
        finally
        {
            // Also when the state's set-up throws: the state is then entered as far as it went.
            if (m_hEntering == hEnter)
            {
                m_hEntering = null;
            }
        }
    }

    private object InvokeState(string szMethod)
    {
        MethodInfo hMethod = FindStateMethod(szMethod);
        return null != hMethod ? hMethod.Invoke(this, null) : null;
    }

    private MethodInfo FindStateMethod(string szMethod)
    {
        return GetType().GetMethod(szMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }
}
