using UnityEngine;

/// <summary>
/// Receives iOS lifecycle messages.
/// </summary>
public class IosFunc : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void EnterBackGround() {
        Debug.LogError("进入后台");
    }
}
