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
        // Degrees to turn per second, one full turn every during seconds; a during of 0 is
        // treated as 1.
        speed = 360 / during;
    }

    void Update()
    {
        transform.localEulerAngles += new Vector3(0, 0, -speed * Time.deltaTime);
    }
}
