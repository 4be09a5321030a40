// Replacement for NGUI: NGUITools, the helpers the scripts call.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Puts a copy of the prefab (or, without one, a new object) under the parent, at local
    /// position zero and scale one, named as the prefab.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
        if (prefab != null)
        {
            go.name = prefab.name;
        }
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }
}
