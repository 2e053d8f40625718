/*
 * Its Awake has an empty body, so adding it changes no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopNode : MonoBehaviour
{
	void Awake()
	{
	}
}
