/*
 * Only holds references for one list entry: background image, title text, three listeners, two
 * tweens, a collider and a GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerListPrefab : MonoBehaviour
{
    public RawImage bg;
    public Text videoName;
    public UIEventListener btn;
    public UIEventListener btnPlay;
    public UIEventListener btnDetail;
 
    public TweenAlpha tweenAlpha;
    public TweenPosition tweenPosition;

    public BoxCollider box;

    public GameObject money;
}
