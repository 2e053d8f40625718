/*
 * Casts a ray each frame from this object's camera straight ahead, up to 500000 units and only
 * against layers the camera renders. Each change of the hit UIEventListener becomes OnPointerExit
 * and OnPointerEnter calls. The hit point is kept in the static hitPosition, which ZSlider reads
 * in VR mode. The calls pass null event data, which UIEventListener in gaze mode treats as coming
 * from the ray.
 */
using System.Collections.Generic;
using UnityEngine;

public class RayEventMgr : MonoBehaviour
{
    private const float m_RayLength = 500000f;
    private Camera leftCamera;

    public GameObject focusPoint;

    private int maxLayer = 9;

    private List<int> cullingLayers;
    // Use this for initialization
    void Start()
    {
        leftCamera = GetComponent<Camera>();
    }

    public static GameObject currentHoverObj;

    public static Vector3 hitPosition;

    // Update is called once per frame
    void Update()
    {
        Ray();
    }

    private UIEventListener lastListener;

    void Ray()
    {
        RaycastHit hit;
        var ray = new Ray(leftCamera.transform.position, leftCamera.transform.forward);
        if (Physics.Raycast(ray, out hit, m_RayLength, leftCamera.cullingMask))
        {
            var listener = hit.collider.GetComponent<UIEventListener>();
            hitPosition = hit.point;

            // currentHoverObj changes only when the listener changes, so moving between two
            // colliders that have no listener keeps the first one.
            if (listener != lastListener)
            {
                currentHoverObj = hit.collider.gameObject;
                if (lastListener != null)
                {
                    lastListener.OnPointerExit(null);
                }
                if (listener != null)
                {
                    listener.OnPointerEnter(null);
                }
                lastListener = listener;
            }
        }
        else
        {
            currentHoverObj = null;
            if (lastListener != null)
            {
                lastListener.OnPointerExit(null);
                lastListener = null;
            }
        }
    }

    float t;

    public void SetFocusProgress()
    {
    }
}
