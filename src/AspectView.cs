/*
 * Logs the assigned Grid's height whenever inspector values change, and skips when Grid is unset.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AspectView : MonoBehaviour
{
    public RectTransform Grid;
    public bool isEditOn;
    private void OnValidate()
    {
        if (Grid== null) { return; }
        print(Grid.sizeDelta.y);
    }
}
