/*
 * Holds a click listener, poster image and name label for one item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class IMAX_NormalTmp : MonoBehaviour
{
    public UIEventListener listener;
    public RawImage tex;
    public Text videoName;
}
