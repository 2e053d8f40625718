/*
 * Holds inspector references to cameras, renderers, drag views, transforms and a URL string.
 */
using UnityEngine;

public class Image_ChangeFrame : MonoBehaviour
{
    public Camera[]           cam;
    public MeshRenderer[]     render;
    public ImageDragView[]    imageDragViews;
    public Transform          sphereDemo;
    public Transform          cameraParent;
    public string url = "";
}
