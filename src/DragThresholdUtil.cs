/*
 * Scales the UI drag threshold by screen density relative to 160 dpi, never lowering it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdUtil : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        int size = EventSystem.current.pixelDragThreshold;
        EventSystem.current.pixelDragThreshold = Mathf.Max(size,  (int)(size * Screen.dpi / 160));
    }
}
