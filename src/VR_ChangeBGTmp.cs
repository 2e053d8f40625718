/*
 * Only holds references to a raw image, a mask image and a click listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class VR_ChangeBGTmp : MonoBehaviour
{
    public RawImage image;
    public Image mask;
    public UIEventListener btn;
}
