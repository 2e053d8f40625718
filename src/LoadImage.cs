/*
 * Supplies sprites for VR type codes and loads web images into callbacks, Image targets or
 * RawImage targets. Only the overload with a string-and-texture callback reads and fills allTex.
 * That cache holds at most 100 downloaded entries and evicts first-in, first-out using the urls
 * list. The other overloads download every time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System;

public class LoadImage : MonoBehaviour
{

    private static LoadImage ins;
    /// <summary>
    /// If no instance has woken yet, one is added to AppConst's game object; AddComponent runs its
    /// Awake.
    /// </summary>
    public static LoadImage Ins
    {
        get
        {
            if (ins == null)
            {
                ins = AppConst.Ins.gameObject.AddComponent<LoadImage>();
            }
            return ins;
        }
    }

    private Dictionary<string, int> dataOfSprite = new Dictionary<string, int>();
    private int max = 100;
    public Dictionary<string, Texture2D> allTex = new Dictionary<string, Texture2D>();
    private List<string> urls = new List<string>();

    [SerializeField]
    private Sprite[] type;

    void Awake()
    {
        ins = this;
        // Keys are the codes callers pass as vrType, and values index the serialized type array,
        // so that array needs at least four sprites.
        dataOfSprite.Add("5", 0);
        dataOfSprite.Add("6", 2);
        dataOfSprite.Add("2", 1);
        dataOfSprite.Add("1", 3);
    }

    public Sprite GetSprite(string vrType)
    {
        if (dataOfSprite.ContainsKey(vrType))
        {
            return type[dataOfSprite[vrType]];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// An unknown code hides the image. A known code shows it, scales it by size and resizes it to
    /// the sprite's native size.
    /// </summary>
    public void SetSprite(Image image, string vrType, float size = 2f)
    {
        if (dataOfSprite.ContainsKey(vrType))
        {
            image.gameObject.SetActive(true);
            image.transform.localScale = Vector3.one * size;
            image.sprite = type[dataOfSprite[vrType]];
            image.SetNativeSize();
        }
        else
        {
            image.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="url"></param>
    /// <param name="callback"></param>
    public void ImageLoad(string url, Action<string, Texture> callback)
    {
        // A cached URL calls back synchronously. Otherwise the callback comes later from the
        // coroutine, and only when the request succeeds.
        if (allTex.ContainsKey(url))
        {
            if (callback != null)
            {
                callback(url, allTex[url]);
            }
            return;
        }
        StartCoroutine(ILoadImage(url, callback));
    }

    public void ImageLoad(string url, Action<Texture> callback)
    {
        StartCoroutine(ILoadImage(url, callback));
    }

    public void ImageLoad(RawImage image, string url, bool loadDefaultTex = true)
    {
        if (loadDefaultTex)
        {
            // The default texture stays in place until the download replaces it, and it remains if
            // the download fails.
            image.texture = AppConst.Ins.defaultTex;
        }
        StartCoroutine(ILoadImage(image, url));
    }

    public void ImageLoadLocal(Image image, string name)
    {
        image.sprite = Resources.Load<Sprite>(name);
    }

    private System.Collections.IEnumerator ILoadImage(string url, Action<string, Texture> callback)
    {
        // An empty URL stores the default texture under that key without calling back. Later
        // requests for it hit the cache and do call back.
        if (string.IsNullOrEmpty(url))
        {
            Texture2D tex = AppConst.Ins.defaultTex;
            AddCache(url, tex, true);
        }
        else
        {
            using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
            {
                yield return uwr.SendWebRequest();
                // After an error nothing is cached, so the next request for this URL downloads
                // again.
                if (uwr.error != null)
                {
                    Debug.Log(uwr.error);
                }
                else
                {
                    Texture2D tex = DownloadHandlerTexture.GetContent(uwr);
                    if (tex == null)
                    {
                        // A response that decodes to no texture is answered with the default
                        // texture, cached as a default entry.
                        tex = AppConst.Ins.defaultTex;
                        AddCache(url, tex, true);
                    }
                    else
                    {
                        AddCache(url, tex);
                    }
                    if (callback != null)
                    {
                        callback(url, tex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 添加图片缓存
    /// </summary>
    /// <param name="url"></param>
    /// <param name="tex"></param>
    private void AddCache(string url, Texture2D tex, bool defaultTex = false)
    {
        // Default entries bypass urls, so they never count toward max and are never evicted. A
        // cache hit does not refresh an entry's place in the eviction order.
        if (!allTex.ContainsKey(url))
        {
            if (defaultTex)
            {
                allTex.Add(url, tex);
            }
            else
            {
                if (urls.Count >= max)
                {
                    allTex.Remove(urls[0]);
                    urls.RemoveAt(0);
                }

                allTex.Add(url, tex);
                urls.Add(url);
            }
        }
    }

    private System.Collections.IEnumerator ILoadImage(string url, Action<Texture> callback)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                Texture tex = DownloadHandlerTexture.GetContent(uwr);
                if (callback != null)
                {
                    callback(tex);
                }
            }
        }
    }

    private System.Collections.IEnumerator ILoadImage(Image image, string url)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                Texture tex = DownloadHandlerTexture.GetContent(uwr);
                image.sprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
        }
    }

    private System.Collections.IEnumerator ILoadImage(RawImage image, string url)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                image.texture = DownloadHandlerTexture.GetContent(uwr);
            }
        }
    }
}
