/*
 * Holds one image entry's widgets plus a poUrl string hidden from the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ImageFullScreenTmp : MonoBehaviour
{
    public RawImage image;
    public Text title;
    public UIEventListener btn;
    public Image chosen;

    [HideInInspector]
    public string poUrl="";
}
