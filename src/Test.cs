using UnityEngine;

public class Test : MonoBehaviour
{
    float t;
    // Start is called before the first frame update
    void Start()
    {
      var go=  Object.Instantiate(Resources.Load<GameObject>("ImageFullScreenFrame2"));
        // The prefab must have a Canvas, which renders through this object's Camera.
        go.GetComponent<Canvas>().worldCamera = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
       
    }
   
}
