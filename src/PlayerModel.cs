/*
 * Produces the vertex, UV and triangle arrays for a mesh that shows video, with the shape and
 * texture layout chosen by the public model field. Every value except Cylinder gets the same
 * 24-vertex cube of side 1 and twelve triangles, and only the UV set differs, mapping each face to
 * a tile of the frame. Cylinder instead gets a ring of n + 1 bottom/top vertex pairs plus two
 * square caps. The three getters must be read with the same model so the arrays agree in length.
 * SetUV also rotates the transform, and SetMesh passes control to a CubemapCube on the same object
 * through ReStart.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;

public class PlayerModel : MonoBehaviour
{
    //内切，顶点数要为4的倍数，否则会出问题
    float size = .5f;

    //视频分辨率=1536*1536；柱体输出分辨率=3840*1536；若曲率半径为r，则：
    // r * 2pai(2 * 3.14) * 柱体输出分辨率(3440 * 3840) / （视频分辨率(1536 * 1536) * 360）= r
    // r * 2 *3.14 *3840*1536/ 3780 / 1536 =r
    //柱体高度=h，曲率半径=r
    //n:划分块数
    int n = 100;
    /// <summary>
    /// Cylinder height in local units; the bottom ring sits at -height/2 and the top ring at
    /// +height/2, and r is derived from it.
    /// </summary>
    float height = 2;
    /// <summary>
    /// Starting value only: SetCylinderVectors overwrites it on each call, and nothing else here
    /// reads it.
    /// </summary>
    float r = 1;

    /// <summary>
    /// Cached by SetMesh and re-fetched whenever it compares equal to null, which under Unity's
    /// overloaded == includes a destroyed component.
    /// </summary>
    CubemapCube cubemapCube;

    /// <summary>
    /// Needs a CubemapCube on the same GameObject; without one, cubemapCube is still null when
    /// ReStart is called.
    /// </summary>
    public void SetMesh()
    {
        if (cubemapCube == null)
        {
            cubemapCube = transform.GetComponent<CubemapCube>();
        }
        
        cubemapCube.ReStart();
    }

    /// <summary>
    /// Only Cylinder gets the generated ring; every other model, CubeRightPlane included, gets the
    /// fixed cube.
    /// </summary>
    public Vector3[] SetVectors()
    {
        if (model == Model.Cylinder)
        {
            return SetCylinderVectors();
        }
        else
        {
            return SetCubeVectors();
        }
    }

    /// <summary>
    /// SetUV has a branch for every value except CubeRightPlane, which therefore gets null UVs
    /// while SetVectors and SetTriangles still give it the cube.
    /// </summary>
    public enum Model
    {
        CubeHorizontal, //左右格式
        CubeVertical,//上下格式
        CubeLeft,   //左格式
        CubeRight,  //右格式
        Cylinder,   //柱体
        CubeVertical3D, //3d上下格式
        CubeRightPlane, //2d右平面格式
    }
    //当模型为柱体时以直径为4的坐标系为基础算距离; 当模型为CUBE时以长边为4的坐标系为基础算距离
    //原模型边长4；当npcube替代为球体或圆柱体时，根据球体或圆柱体的边长计算
    public Model model;
    public Vector2[] SetUV()
    {
        // The rotation is reset to 90° about Y before the branch on every call, so CubeHorizontal
        // ends at 180° and every other model at 90°, even when null is returned.
        transform.localEulerAngles = new Vector3(0f, 90f, 0f);
        if (model == Model.CubeHorizontal)
        {
            transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            return SetCubeHorizontalUV();
        }
        else if (model == Model.CubeVertical)
        {
            return SetCubeVerticalUV();
        }
        else if (model == Model.CubeLeft)
        {
            return SetCubeLeftUV();
        }
        else if (model == Model.CubeRight)
        {
            return SetCubeRightUV();
        }
        else if (model == Model.Cylinder)
        {
            return SetCylinderUV();
        }
        else if (model == Model.CubeVertical3D)
        {
            return SetCubeVertical3DUV();
        }
        // Reached for CubeRightPlane or any value outside the declared enum members.
        return null;
    }

    /// <summary>
    /// The indices refer to the array from SetVectors for the same model: 0–23 for the cube, 0–209
    /// for the cylinder with n = 100.
    /// </summary>
    public int[] SetTriangles()
    {
        if (model == Model.Cylinder)
        {
            return SetCylinderTriangle();
        }
        else
        {
            return SetCubeTriangle();
        }
    }

    /// <summary>
    /// Six faces of four vertices, each lying on a plane at ±0.5 with its other two coordinates at
    /// ±size, giving a cube of side 1 centred on the origin. The faces come in the order −X, +Y,
    /// +X, −Y, −Z, +Z, and each UV array lists its tiles in this same order.
    /// </summary>
    private Vector3[] SetCubeVectors()
    {
        return new Vector3[]
        {
                    new Vector3(-.5f,-size,size),
                    new Vector3(-.5f,size,size),
                    new Vector3(-.5f,size,-size),
                    new Vector3(-.5f,-size,-size),

                    new Vector3(-size,.5f ,size),
                    new Vector3(size,.5f ,size),
                    new Vector3(size,.5f ,-size),
                    new Vector3(-size,.5f ,-size),
                    new Vector3(.5f,size ,size),
                    new Vector3(.5f,-size ,size),
                    new Vector3(.5f,-size ,-size),
                    new Vector3(.5f,size ,-size),

                    new Vector3(size,-.5f ,size),
                    new Vector3(-size,-.5f ,size),
                    new Vector3(-size,-.5f ,-size),
                    new Vector3(size,-.5f ,-size),

                    new Vector3(-size,-size ,-.5f),
                    new Vector3(-size,size ,-.5f),
                    new Vector3(size,size ,-.5f),
                    new Vector3(size,-size ,-.5f),

                    new Vector3(size,-size ,.5f),
                    new Vector3(size,size ,.5f),
                    new Vector3(-size,size ,.5f),
                    new Vector3(-size,-size ,.5f),
        };
    }

    private Vector3[] SetCylinderVectors()
    {
        // Sized so that circumference to height is 3780:1536; with height 2 the circumference is 2
        // × 3780 / 1536 ≈ 4.92, so r ≈ 0.783.
        r = height * 3780f / 1536f / 2 / 3.14159f;
        // n + 1 ring pairs plus 8 cap corners, so n = 100 gives 202 + 8 = 210 vertices; pair i has
        // its bottom vertex at 2i and its top vertex at 2i + 1.
        Vector3[] vertices = new Vector3[(n + 1) * 2 + 8];
        for (int i = 0; i < n + 1; i++) //i=0时，x=0,y=1;i=90,x=1,y=0;i=180,x=0,y=-1;i=360,x=0,y=1
        {
            // The angle steps by 2π/n and the sine goes into Z, so the ring lies in the XZ plane;
            // for example i = 25 gives x = 0 and z = r.
            float x = r * Mathf.Cos(2 * Mathf.PI * i / n);
            float y = r * Mathf.Sin(2 * Mathf.PI * i / n);

            //扣360°
            if (i == n)
            {
                // The closing pair i = n repeats the i = 0 position as separate vertices, so the
                // seam can carry u = 0.8 while i = 0 keeps u ≈ 0.008; its Z is 0.0015 in place of
                // the near-zero sine.
                vertices[(i) * 2] = new Vector3(x, -height / 2, 0.0015f);
                vertices[(i) * 2 + 1] = new Vector3(x, height / 2, 0.0015f);
            }
            else
            {
                vertices[(i) * 2] = new Vector3(x, -height / 2, y);
                vertices[(i) * 2 + 1] = new Vector3(x, height / 2, y);
            }
        }

        // The top cap is a square of side 2r at the top height, so its corners lie outside the
        // ring; with n = 100 it uses indices 202–205 and the bottom cap 206–209.
        vertices[(n + 1) * 2] = new Vector3(-r,  height / 2, -r);
        vertices[(n + 1) * 2 + 1] = new Vector3(-r, height / 2, r);
        vertices[(n + 1) * 2 + 2] = new Vector3(r, height / 2, r);
        vertices[(n + 1) * 2 + 3] = new Vector3(r, height / 2, -r);

        vertices[(n + 1) * 2 + 4] = new Vector3(-r, -height / 2, -r);
        vertices[(n + 1) * 2 + 5] = new Vector3(r, -height / 2, -r);
        vertices[(n + 1) * 2 + 6] = new Vector3(r, -height / 2, r);
        vertices[(n + 1) * 2 + 7] = new Vector3(-r, -height / 2, r);

        return vertices;
    }

    /// <summary>
    /// Two triangles per face, (a, a+1, a+2) and (a, a+2, a+3), for face starts a = 0, 4, …, 20.
    /// </summary>
    private int[] SetCubeTriangle()
    {
        return new[]
        {
            0,1,2,0,2,3,
            4,5,6,4,6,7,
            8,9,10,8,10,11,
            12,13,14,12,14,15,
            16,17,18,16,18,19,
            20,21,22,20,22,23
        };
    }

    private int[] SetCylinderTriangle()
    {
        // Sized (n + 1) × 6 + 12 = 618 for n = 100, but the loop fills only slots 0–599. Slots
        // 600–605 stay 0 and make two triangles that all sit on vertex 0 and so cover no area; the
        // caps start at slot 606.
        int[] trangles = new int[(n + 1) * 6 + 12];
        //每循环一次，重复两个三角形6个顶点
        for (int i = 0; i < n; i++)
        {
            //第一个三角形
            trangles[(i) * 6] = (i) * 2;
            // Each step joins pair i to pair i + 1; i = 0 gives triangles 0,1,3 and 0,3,2, and the
            // last step, i = 99, reaches vertices 200 and 201, the closing seam pair.
            trangles[(i) * 6 + 1] = (i) * 2 + 1;
            trangles[(i) * 6 + 2] = (i) * 2 + 3;
            //第二个三角形
            trangles[(i) * 6 + 3] = (i) * 2;
            trangles[(i) * 6 + 4] = (i) * 2 + 3;
            trangles[(i) * 6 + 5] = (i) * 2 + 2;

        }

        //朝上
        trangles[(n + 1) * 6] = (n + 1) * 2;
        // Each cap quad is split along the diagonal from its first corner: 202,203,204 and
        // 202,204,205 on top, then 206,207,208 and 206,208,209 below.
        trangles[(n + 1) * 6 + 1] = (n + 1) * 2 + 1;
        trangles[(n + 1) * 6 + 2] = (n + 1) * 2 + 2;

        trangles[(n + 1) * 6 + 3] = (n + 1) * 2;
        trangles[(n + 1) * 6 + 4] = (n + 1) * 2 + 2;
        trangles[(n + 1) * 6 + 5] = (n + 1) * 2 + 3;

        //朝下
        trangles[(n + 1) * 6 + 6] = (n + 1) * 2 + 4;
        trangles[(n + 1) * 6 + 7] = (n + 1) * 2 + 5;
        trangles[(n + 1) * 6 + 8] = (n + 1) * 2 + 6;

        trangles[(n + 1) * 6 + 9] = (n + 1) * 2 + 4;
        trangles[(n + 1) * 6 + 10] = (n + 1) * 2 + 6;
        trangles[(n + 1) * 6 + 11] = (n + 1) * 2 + 7;

        return trangles;
    }

    private Vector2[] SetCubeHorizontalUV()
    {
        // Splits the frame into a 3 × 2 grid of tiles, thirds across and halves up. The small
        // offsets pull each corner into its own tile so that sampling at a tile border stays
        // inside it; the −X face, for example, reads u 1/3–2/3 and v 0.50048–0.99952.
        float vectorX = .00026f;
        float vectorY = .00048f;
        return new Vector2[]
         {
                    new Vector2(1f/3, 1/2f)+new Vector2(0,vectorY),
                    new Vector2(1f/3, 1f)+new Vector2(0,-vectorY),
                    new Vector2(2f/3, 1f)+new Vector2(0,-vectorY),
                    new Vector2(2f/3, 1/2f)+new Vector2(0,vectorY),

                    new Vector2(1, 0f)+new Vector2(-vectorX,vectorY),
                    new Vector2(2f/3, 0f)+new Vector2(0,vectorY),
                    new Vector2(2f/3, 1/2f)+new Vector2(0,-vectorY),
                    new Vector2(1, 1/2f)+new Vector2(-vectorX,-vectorY),

                    new Vector2(2f/3, 0f)+new Vector2(0,vectorY),
                    new Vector2(1f/3, 0f)+new Vector2(0,vectorY),
                    new Vector2(1f/3, 1/2f)+new Vector2(0,-vectorY),
                    new Vector2(2f/3, 1/2f)+new Vector2(0,-vectorY),

                    new Vector2(1f/3, 0f)+new Vector2(0,vectorY),
                    new Vector2(0f, 0f)+new Vector2(vectorX,vectorY),
                    new Vector2(0f, 1/2f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1f/3, 1/2f)+new Vector2(0,-vectorY),

                    new Vector2(2f/3, 1/2f)+new Vector2(0,vectorY),
                    new Vector2(2f/3, 1f)+new Vector2(0,-vectorY),
                    new Vector2(1, 1f)+new Vector2(-vectorX,-vectorY),
                    new Vector2(1, 1/2f)+new Vector2(-vectorX,vectorY),

                    new Vector2(0f, 1/2f)+new Vector2(vectorX,vectorY),
                    new Vector2(0f, 1f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1f/3, 1f)+new Vector2(0,-vectorY),
                    new Vector2(1f/3, 1/2f)+new Vector2(0,vectorY),
         };
    }

    private Vector2[] SetCubeVerticalUV()
    {
        // Splits the frame into a 2 × 3 grid, halves across and thirds up, with larger insets of
        // 0.003 in u and 0.0018 in v; the −X face, for example, reads u 0.003–0.497 and v
        // 0.0018–0.3315.
        float vectorX = .003f;
        float vectorY = .0018f;
        return new Vector2[]
        {
                    new Vector2(0f, 1/3f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1/2f, 1/3f)+new Vector2(-vectorX,-vectorY),
                    new Vector2(1/2f, 0f)+new Vector2(-vectorX,vectorY),
                    new Vector2(0f, 0f)+new Vector2(vectorX,vectorY),

                    new Vector2(1/2f, 1f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1f, 1f)+new Vector2(-vectorX,-vectorY),
                    new Vector2(1f, 2/3f)+new Vector2(-vectorX,vectorY),
                    new Vector2(1/2f, 2/3f)+new Vector2(vectorX,vectorY),

                    new Vector2(1/2f, 2/3f)+new Vector2(-vectorX,vectorY),
                    new Vector2(0, 2/3f)+new Vector2(vectorX,vectorY),
                    new Vector2(0f, 1f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1/2f, 1f)+new Vector2(-vectorX,-vectorY),

                    new Vector2(1f, 0f)+new Vector2(-vectorX,vectorY),
                    new Vector2(1/2f, 0f)+new Vector2(vectorX,vectorY),
                    new Vector2(1/2f, 1/3f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1f, 1/3f)+new Vector2(-vectorX,-vectorY),

                    new Vector2(1/2f, 1/3f)+new Vector2(vectorX,vectorY),
                    new Vector2(1/2f, 2/3f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1f, 2/3f)+new Vector2(-vectorX,-vectorY),
                    new Vector2(1f, 1/3f)+new Vector2(-vectorX,vectorY),

                    new Vector2(0f, 2/3f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1/2f, 2/3f)+new Vector2(-vectorX,-vectorY),
                    new Vector2(1/2f, 1/3f)+new Vector2(-vectorX,vectorY),
                    new Vector2(0f, 1/3f)+new Vector2(vectorX,vectorY),
        };
    }

    private Vector2[] SetCubeLeftUV()
    {
        // Reads only the left half of the frame, as a 2 × 3 grid of quarter-width tiles. Every
        // tile edge is inset in u, but in v only the frame's outer top and bottom are inset, so
        // the edges at v = 1/3 and 2/3 are left as they are.
        float vectorX = .00026f;
        float vectorY = .00046f;
        return new Vector2[]
        {
                    new Vector2(1/4f, 2/3f)+new Vector2(-vectorX,0),
                    new Vector2(0f, 2/3f)+new Vector2(vectorX,0),
                    new Vector2(0f, 1f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1/4f, 1f)+new Vector2(-vectorX,-vectorY),

                    new Vector2(1/4f, 1f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1/2f, 1f)+new Vector2(-vectorX,-vectorY),
                    new Vector2(1/2f, 2/3f)+new Vector2(-vectorX,0),
                    new Vector2(1/4f, 2/3f)+new Vector2(vectorX,0),

                    new Vector2(0f, 1/3f)+new Vector2(vectorX,0),
                    new Vector2(1/4f, 1/3f)+new Vector2(-vectorX,0),
                    new Vector2(1/4f, 0f)+new Vector2(-vectorX,vectorY),
                    new Vector2(0f, 0f)+new Vector2(vectorX,vectorY),

                    new Vector2(1/2f, 0f)+new Vector2(-vectorX,vectorY),
                    new Vector2(1/4f, 0f)+new Vector2(vectorX,vectorY),
                    new Vector2(1/4f, 1/3f)+new Vector2(vectorX,0),
                    new Vector2(1/2f, 1/3f)+new Vector2(-vectorX,0),

                    new Vector2(1/4f, 1/3f)+new Vector2(vectorX,0),
                    new Vector2(1/4f, 2/3f)+new Vector2(vectorX,0),
                    new Vector2(1/2f, 2/3f)+new Vector2(-vectorX,0),
                    new Vector2(1/2f, 1/3f)+new Vector2(-vectorX,0),

                    new Vector2(1/4f, 1/3f)+new Vector2(-vectorX,0),
                    new Vector2(0f, 1/3f)+new Vector2(vectorX,0),
                    new Vector2(0f, 2/3f)+new Vector2(vectorX,0),
                    new Vector2(1/4f, 2/3f)+new Vector2(-vectorX,0),
        };
    }

    private Vector2[] SetCubeRightUV()
    {
        // Uses the same tile arrangement and insets as SetCubeLeftUV with every u shifted by 1/2,
        // so it reads the right half of the frame.
        float vectorX = .00026f;
        float vectorY = .00046f;
        return new Vector2[]
        {
                    new Vector2(3/4f, 2/3f)+new Vector2(-vectorX,0),
                    new Vector2(1/2f, 2/3f)+new Vector2(vectorX,0),
                    new Vector2(1/2f, 1f)+new Vector2(vectorX,-vectorY),
                    new Vector2(3/4f, 1f)+new Vector2(-vectorX,-vectorY),

                    new Vector2(3/4f, 1f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1f, 1f)+new Vector2(-vectorX,-vectorY),
                    new Vector2(1f, 2/3f)+new Vector2(-vectorX,0),
                    new Vector2(3/4f, 2f/3)+new Vector2(vectorX,0),

                    new Vector2(1/2f, 1/3f)+new Vector2(vectorX,0),
                    new Vector2(3/4f, 1/3f)+new Vector2(-vectorX,0),
                    new Vector2(3/4f, 0f)+new Vector2(-vectorX,vectorY),
                    new Vector2(1/2f, 0f)+new Vector2(vectorX,vectorY),

                    new Vector2(1f, 0f)+new Vector2(-vectorX,vectorY),
                    new Vector2(3/4f, 0f)+new Vector2(vectorX,vectorY),
                    new Vector2(3/4f, 1/3f)+new Vector2(vectorX,0),
                    new Vector2(1f, 1/3f)+new Vector2(-vectorX,0),

                    new Vector2(3/4f, 1/3f)+new Vector2(vectorX,0),
                    new Vector2(3/4f, 2/3f)+new Vector2(vectorX,0),
                    new Vector2(1f, 2/3f)+new Vector2(-vectorX,0),
                    new Vector2(1f, 1/3f)+new Vector2(-vectorX,0),

                    new Vector2(3/4f, 1/3f)+new Vector2(-vectorX,0),
                    new Vector2(1/2f, 1/3f)+new Vector2(vectorX,0),
                    new Vector2(1/2f, 2/3f)+new Vector2(vectorX,0),
                    new Vector2(3/4f, 2/3f)+new Vector2(-vectorX,0),
        };
    }

    private Vector2[] SetCylinderUV()
    {
        // Has the same count as SetCylinderVectors, 210 for n = 100, so entry k here is the UV of
        // vertex k there.
        Vector2[] verticesUV = new Vector2[(n + 1) * 2 + 8];
        float pad = 0.5f;
        //柱体左上角在4/5处
        float hRatio = 0.8f;
        //V坐标不变为0-1，u坐标更小，岔开原来柱体视频
        float UVpad = 1f / 128;
        for (int i = 0; i < n + 1; i++)
        {
            // u runs linearly from UVpad to hRatio around the ring while v spans the full height;
            // i = 0 gives u = 1/128 ≈ 0.0078, i = 50 gives ≈ 0.404 and i = 100 gives 0.8.
            verticesUV[(i) * 2] = new Vector2(UVpad + (hRatio - UVpad) * i / n, 0);
            verticesUV[(i) * 2 + 1] = new Vector2(UVpad + (hRatio - UVpad) * i / n, 1);
        }

        // The caps sample the strip to the right of hRatio: with pad at 0.5 the top cap reads u
        // 0.8–1, v 0.5–1 and the bottom cap u 0.8–1, v 0–0.5.
        verticesUV[(n + 1) * 2] = new Vector2(1, 1f - pad);
        verticesUV[(n + 1) * 2 + 1] = new Vector2(hRatio, 1f - pad);
        verticesUV[(n + 1) * 2 + 2] = new Vector2(hRatio, 1f);
        verticesUV[(n + 1) * 2 + 3] = new Vector2(1, 1f);

        verticesUV[(n + 1) * 2 + 4] = new Vector2(1, 1f - pad);
        verticesUV[(n + 1) * 2 + 5] = new Vector2(1, 0f);
        verticesUV[(n + 1) * 2 + 6] = new Vector2(hRatio, 0f);
        verticesUV[(n + 1) * 2 + 7] = new Vector2(hRatio, 1f - pad);
        
        return verticesUV;
    }

    private Vector2[] SetCubeVertical3DUV()
    {
        // Uses the same face-to-tile arrangement as SetCubeLeftUV with u doubled, so each tile is
        // half the frame wide. Insets apply only on the frame's outer edges, which leaves the u =
        // 1/2 line and the v = 1/3 and 2/3 lines untouched.
        float vectorX = .00026f;
        float vectorY = .000926f;
        return new Vector2[]
        {
                    new Vector2(1/2f, 2/3f)+new Vector2(0,0),
                    new Vector2(0, 2/3f)+new Vector2(vectorX,0),
                    new Vector2(0f, 1f)+new Vector2(vectorX,-vectorY),
                    new Vector2(1/2f, 1f)+new Vector2(0,-vectorY),

                    new Vector2(1/2f, 1f)+new Vector2(0,-vectorY),
                    new Vector2(1f, 1f)+new Vector2(-vectorX,-vectorY),
                    new Vector2(1f, 2/3f)+new Vector2(-vectorX,0),
                    new Vector2(1/2f, 2/3f)+new Vector2(0,0),

                    new Vector2(0, 1/3f)+new Vector2(vectorX,0),
                    new Vector2(1/2f, 1/3f)+new Vector2(0,0),
                    new Vector2(1/2f, 0f)+new Vector2(0,vectorY),
                    new Vector2(0f, 0f)+new Vector2(vectorX,vectorY),

                    new Vector2(1f, 0f)+new Vector2(-vectorX,vectorY),
                    new Vector2(1/2f, 0f)+new Vector2(0,vectorY),
                    new Vector2(1/2f, 1/3f)+new Vector2(0,0),
                    new Vector2(1f, 1/3f)+new Vector2(-vectorX,0),

                    new Vector2(1/2f, 1/3f)+new Vector2(0,0),
                    new Vector2(1/2f, 2/3f)+new Vector2(0,0),
                    new Vector2(1f, 2/3f)+new Vector2(-vectorX,0),
                    new Vector2(1f, 1/3f)+new Vector2(-vectorX,0),

                    new Vector2(1/2f, 1/3f)+new Vector2(0,0),
                    new Vector2(0f, 1/3f)+new Vector2(vectorX,0),
                    new Vector2(0f, 2/3f)+new Vector2(vectorX,0),
                    new Vector2(1/2f, 2/3f)+new Vector2(0,0),
        };
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
