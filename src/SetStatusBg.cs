/*
 * Sizes its RectTransform from AdjustScreen.BaseWidth and AdjustScreen.TopHeight on Start.
 */
using UnityEngine;

public class SetStatusBg : MonoBehaviour {

	private void Start () 
	{
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(AdjustScreen.BaseWidth, AdjustScreen.TopHeight);
	}
}
