/*
 * Caches the material of the RawImage on the same object when Start runs, for other components to
 * set shader properties on.
 */
using UnityEngine;

public class CustomShader : MonoBehaviour
{
    public Material mat;

    private void Start()
    {
        mat = transform.GetComponent<UnityEngine.UI.RawImage>().material;
    }
}
