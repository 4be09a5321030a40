// Replacement for NGUI: UIGrid, which lays its active children out in a column or a row.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public bool horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    private void Update()
    {
        if (!repositionNow)
        {
            return;
        }
        repositionNow = false;
        int n = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            float z = child.localPosition.z;
            child.localPosition = horizontal ? new Vector3(n * cellWidth, 0f, z) : new Vector3(0f, -n * cellHeight, z);
            n++;
        }
    }
}
