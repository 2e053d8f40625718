/*
 * Builds the home scene once and caches it. LoadHome instantiates the home prefab and keeps its
 * two screen renderers in static fields. It then adds a room model and one model under each marked
 * child, and moves every other renderer to another layer. HomeModelTmp marks which model each
 * child receives. Each frame, a HomeModel asks DevideScreenPlayer to reapply the screen texture
 * when its left screen's texture is missing or has a different id.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeModel : MonoBehaviour
{
    public MeshRenderer screenLeft;
    public MeshRenderer screenRight;
    public static GameObject home;
    public static MeshRenderer PlayScreenLeft;
    public static MeshRenderer PlayScreenRight;
    public enum Model
    {
        chair,
        schair,
        light,
        room,
        floor
    }
    public static GameObject LoadHome()
    {
        /// <summary>
        /// 椅子风格的fac文件和mtl文件被修改
        /// 重命名为chair
        /// </summary>
        if (home != null) { return home; }
        // Chair has its own per-axis scale; the other models share 0.393701.
        Dictionary<Model, Vector3> modelScale = new Dictionary<Model, Vector3>();
        modelScale.Add(Model.chair,new Vector3(0.038332f,0.042074f,0.035433f));
        modelScale.Add(Model.floor, 0.393701f * Vector3.one);
        modelScale.Add(Model.light, 0.393701f * Vector3.one);
        modelScale.Add(Model.room, 0.393701f * Vector3.one);
        modelScale.Add(Model.schair, 0.393701f * Vector3.one);
        // Only chair, light and room prefabs are loaded; floor and schair markers are skipped
        // below, because indexing them here would throw.
        Dictionary<Model, GameObject> modelRes = new Dictionary<Model, GameObject>();
        modelRes.Add(Model.chair, Resources.Load<GameObject>("chair"));
        modelRes.Add(Model.light, Resources.Load<GameObject>("light"));
        modelRes.Add(Model.room, Resources.Load<GameObject>("room"));
        // The screen references are read from the HomeModel on the new instance, so the home
        // prefab must carry one.
        home = Instantiate(Resources.Load<GameObject>("home"));
        home.transform.localPosition = new Vector3(-10, -17, -5);
        home.transform.localEulerAngles = new Vector3(0, 180, 0);
        home.transform.localScale = Vector3.one *10 ;
        PlayScreenLeft = home.GetComponent<HomeModel>().screenLeft;
        PlayScreenRight = home.GetComponent<HomeModel>().screenRight;
        // Markers are collected before the room is added, so only markers from the home prefab
        // receive models.
        HomeModelTmp[] models = home.transform.GetComponentsInChildren<HomeModelTmp>();
        GameObject room = GameObject.Instantiate(modelRes[Model.room], home.transform);
        room.transform.localPosition = Vector3.zero;
        room.transform.localScale = modelScale[Model.room];
        room.transform.localEulerAngles = Vector3.zero;
        for (int i = 0;i<models.Length; i++)
        {
            if(models[i].model ==Model.floor||models[i].model==Model.schair) { continue;}
            // Each model is parented to its marker and reset to its local origin with the scale
            // for its type.
            GameObject tmp = GameObject.Instantiate(modelRes[models[i].model], models[i].transform);
            tmp.transform.localPosition = Vector3.zero;
            tmp.transform.localScale = modelScale[models[i].model];
            tmp.transform.localEulerAngles = Vector3.zero;
        }
        /// <summary>
        /// 模拟器中屏幕无法显示模型问题：
        /// 出现的是黑屏效果。
        /// 因为场景中的模型渲染占据了20层的视频层，
        /// 而视频层的相机在模拟器模式下总是显示
        /// 临时的屏蔽方式是更换层数
        /// </summary>
        MeshRenderer[] renderers = home.transform.GetComponentsInChildren<MeshRenderer>();
        // Both screen renderers keep their layer; every other renderer under home, including the
        // added models, moves to layer 17.
        foreach (var meshRenderer in renderers)
        {
            if (!meshRenderer.gameObject.Equals(PlayScreenLeft.gameObject) 
                && !meshRenderer.gameObject.Equals(PlayScreenRight.gameObject))
            {
                meshRenderer.gameObject.layer = 17;
            }
        }
        return home;
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Compares the left screen's texture id with the material id of the player's left plane
        // and reapplies the texture on a mismatch or when no texture is set.
        if(screenLeft.sharedMaterial.mainTexture ==null|| screenLeft.sharedMaterial.mainTexture.GetInstanceID() != DevideScreenPlayer.Ins.LPlaneMeshRender.sharedMaterial.GetInstanceID())
        {
            DevideScreenPlayer.Ins.SetModelTexture();
        }
    }
}
/// <summary>
/// Marker naming which model LoadHome places under this object.
/// </summary>
public class HomeModelTmp: MonoBehaviour
{
    public HomeModel.Model model;
}
