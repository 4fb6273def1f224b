/*
 * Each frame, on Escape (the Android back key), runs Execute on the last entry of the shared list
 * of open backable objects; removing entries is left to others.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidBackButton : MonoBehaviour
{

    public static AndroidBackButton instance;

    public List<BackbleObject> CURRENT_OPENED = new List<BackbleObject>();

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CURRENT_OPENED.Count > 0)
            {
                BackbleObject obj = CURRENT_OPENED[CURRENT_OPENED.Count - 1];
                obj.Execute();
            }
        }
    }
}
