using System.Collections;
using UnityEngine;

/// <summary>
/// One request of WWWController: runs as a coroutine of its owner, then starts WWWHandler with the
/// response text, or with an empty string after an error or once the timeout has passed.
/// </summary>
public class WWW_Wrapper
{
    public delegate IEnumerator WWW_HANDLER(WWW webObj, string szResponse);

    public WWW_HANDLER WWWHandler;

    private MonoBehaviour m_hOwner;

    public WWW_Wrapper(MonoBehaviour hOwner)
    {
        m_hOwner = hOwner;
    }

    public void WebGet(string szUrl, int iTimeout)
    {
        m_hOwner.StartCoroutine(WaitForResponse(szUrl, new WWW(szUrl), iTimeout));
    }

    public void WebPost(string szUrl, WWWForm form, int iTimeout)
    {
        m_hOwner.StartCoroutine(WaitForResponse(szUrl, new WWW(szUrl, form), iTimeout));
    }

    /// <summary>
    /// The timeout is in seconds of wall clock, as a device's network is.
    /// </summary>
    private IEnumerator WaitForResponse(string szUrl, WWW hWWW, int iTimeout)
    {
        float fDeadline = Time.realtimeSinceStartup + iTimeout;
        while (!hWWW.isDone && Time.realtimeSinceStartup < fDeadline)
        {
            yield return null;
        }

        string szResponse = string.Empty;
        if (!hWWW.isDone)
        {
            Debug.Log("WWW_Wrapper::WaitForResponse() - " + szUrl + " timed out");
        }
        else if (!string.IsNullOrEmpty(hWWW.error))
        {
            Debug.Log("WWW_Wrapper::WaitForResponse() - " + szUrl + " failed: " + hWWW.error);
        }
        else
        {
            szResponse = hWWW.text;
        }

        if (null != WWWHandler)
        {
            m_hOwner.StartCoroutine(WWWHandler(hWWW, szResponse));
        }
    }
}
