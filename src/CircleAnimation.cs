using UnityEngine;

public class CircleAnimation : MonoBehaviour
{
    public float during = 0;
    private float speed;
    void Start()
    {
        if (during == 0)
        {
            during = 1;
        }
        // Degrees to turn per frame, not per second, so the spin speed depends on frame rate; a
        // during of 0 is treated as 1.
        speed = 360 / during;
    }

    void Update()
    {
        transform.localEulerAngles += new Vector3(0, 0, -speed);
    }
}
