using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Holds one button reference and has no behaviour.
/// </summary>
public class SubPrefabsTmp : MonoBehaviour
{
    public Button TexButton;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
