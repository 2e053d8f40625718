/*
 * Copies the main camera's local rotation onto this object every frame.
 */
using UnityEngine;

public class DebugRotate : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        transform.localEulerAngles = Camera.main.transform.localEulerAngles;
    }
}
