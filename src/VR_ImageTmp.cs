/*
 * Only holds references to a raw image, a background, name text and a click listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class VR_ImageTmp : MonoBehaviour
{
    public RawImage image;
    public Image bg;
    public Text Name;
    public UIEventListener btnImage;
}
