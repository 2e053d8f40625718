/*
 * Spins the object about its Z axis at -360 degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    void Update()
    {
        transform.localEulerAngles -= new Vector3(0, 0, 360 * Time.deltaTime);
    }
}
