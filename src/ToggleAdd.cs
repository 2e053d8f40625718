/*
 * Makes a click on this object flip the Toggle on it or its nearest parent; Start overwrites both
 * fields, replacing inspector values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToggleAdd : MonoBehaviour
{
	public UIEventListener listener;
	public Toggle toggle;
	void Start()
	{
		listener = UIEventListener.Get(gameObject);
		toggle = transform.GetComponentInParent<Toggle>();
		listener.onClick = (eventData) => {
			toggle.isOn = !toggle.isOn;
		};
	}
	void Update()
	{
	}
}
