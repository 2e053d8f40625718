/*
 * On Start, copies the inspector-assigned texture onto the RawImage and logs the image's local
 * position as an error; other lifecycle methods are empty.
 */
using UnityEngine;

public class TextureShower : MonoBehaviour
{
    public Texture2D texture;
    public UnityEngine.UI.RawImage rawImage;
    void Awake()
    {

    }
    private void OnEnable()
    {
    }
    void Start()
    {
        rawImage.texture = texture;
        Debug.LogError(rawImage.transform.localPosition);
    }


    // Update is called once per frame
    void Update()
    {
  
    }

    private void LateUpdate()
    {
    }

    private void OnDisable()
    {
    }
}
