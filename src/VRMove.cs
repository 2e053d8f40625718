/*
 * Shifts the RawImage's UV window vertically with the object's screen height, giving a parallax
 * look as it moves.
 */
using UnityEngine;
using UnityEngine.UI;
public class VRMove:MonoBehaviour
{
    private float BaseEulerY;
    public RawImage image;
    public GameObject parent;
    public bool test;
    private float maxDis = 700;
    private float maxEuler = 90; 
    void Start()
    {
        if (image == null)
        {
            image = transform.GetComponent<RawImage>();
        }
        BaseEulerY = Camera.main.transform.localEulerAngles.y;
        parent = transform.GetComponentInParent<BaseFrame>().gameObject;
    }

    private void OnEnable()
    {
        BaseEulerY = Camera.main.transform.localEulerAngles.y;
    }

    private void Update()
    {
        UpdateUV();
    }

    private void InitPos()
    {
        if (image == null)
            return;
    }

    private void UpdateUV()
    {
        if (image == null)
            return;

        // Screen offset from the centre divided by 700, clamped to -1..1; e.g. 350 pixels above
        // centre gives 0.5 and a UV y of 0.025, inside the 0 to 0.1 margin around the 0.9 window.
        var tempDis = Mathf.Clamp((UI_Root.Ins.UICamera.WorldToScreenPoint(transform.parent.TransformPoint(transform.localPosition)).y - Screen.height / 2) / maxDis, -1, 1);
        image.uvRect = new Rect(0.05f, 0.05f - tempDis * 0.05f, 0.9f, 0.9f);
    }
}
