using UnityEngine;

public class EulerLock : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Each axis is split into a base near 45 within its 90 degree band, kept at least 10 away from
    /// 45, plus a remainder. Example x = 100: 100 % 90 = 10, dif 35, base 45, remainder 55.
    /// </summary>
    public void SetRotation(Vector3 v)
    {
        float y1 = v.x % 90;
        float y2 = v.y % 90;
        float y3 = v.z % 90;

        float dif1 = 45 - y1;
        if (Mathf.Abs(dif1) < 10)
            dif1 += Mathf.Sign(dif1) * 20;

        float dif2 = 45 - y2;
        if (Mathf.Abs(dif2) < 10)
            dif2 += Mathf.Sign(dif2) * 20;

        float dif3 = 45 - y3;
        if (Mathf.Abs(dif3) < 10)
            dif3 += Mathf.Sign(dif3) * 20;

        Vector3 newEuler = new Vector3(y1 + dif1, y2 + dif2, y3 + dif3);

        // Parent and child rotations carry these two parts, and together they add back to v.
        transform.parent.localEulerAngles = newEuler;
        transform.localEulerAngles = v - newEuler;
    }
}
