/*
 * Downloads textures one at a time from a URL queue and keeps the most recent few in a small
 * cache. Callers fill the static queue with RefreshDownLoad or AddDownLoad. GetWebImage then
 * answers already-cached URLs at once through DownLoaded and starts a coroutine for the rest, and
 * each finished coroutine pulls the next URL. The inDownLoad flag keeps only one request in
 * flight. cacheUrls and cacheImages are parallel lists that must stay index-aligned, least
 * recently used first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CacheImage : MonoBehaviour
{
    private static CacheImage ins;

    /// <summary>
    /// 本地存储图片是否使用视频源的规格大小
    /// </summary>
    private const bool windowsViewImage = false;

    /// <summary>
    /// 最大缓存数量
    /// </summary>
    public const int cacheCount = 6;

    /// <summary>
    /// Created on demand as a component on AppConst's game object.
    /// </summary>
    public static CacheImage Ins
    {
        get
        {
            if (ins == null)
            {
                ins = AppConst.Ins.gameObject.AddComponent<CacheImage>();
            }
            return ins;
        }
    }

    /// <summary>
    /// 所有缓存的URL
    /// </summary>
    public static List<string> cacheUrls = new List<string>();

    /// <summary>
    /// 所有缓存的TEXTURE
    /// </summary>
    public static List<Texture2D> cacheImages = new List<Texture2D>();
    public static List<byte[]> cacheImagesTest = new List<byte[]>();
    private static Queue<string> downLoadUrls = new Queue<string>();
    public static string currentLoadUrl = "";
    /// <summary>
    /// The coroutine sets this before StartCoroutine returns, because its body runs synchronously
    /// up to the first yield. A second GetWebImage call in the same frame is therefore rejected.
    /// </summary>
    private bool inDownLoad;

    /// <summary>
    /// A null or empty url means "take the next queued URL", so empty queue entries are skipped the
    /// same way.
    /// </summary>
    private void GetWebImage(string url = null)
    {
        if (inDownLoad)
        {
            return;
        }

        if (string.IsNullOrEmpty(url))
        {
            if (downLoadUrls.Count > 0)
            {
                GetWebImage(downLoadUrls.Dequeue());
            }
            return;
        }

        if (cacheUrls.Contains(url))
        {
            DownLoaded?.Invoke(url);
            if (downLoadUrls.Count > 0)
            {
                GetWebImage(downLoadUrls.Dequeue());
            }
            return;
        }
        StartCoroutine(_GetWebImage(url));

    }
    private System.Collections.IEnumerator _GetWebImage(string url)
    {
        currentLoadUrl = url;
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            inDownLoad = true;
            yield return uwr.SendWebRequest();
            inDownLoad = false;
            // A failed or empty download moves the queue on to the next URL as well.
            if (uwr.error != null)
            {
                Debug.Log(uwr.error);
                // Failed URLs raise no DownLoaded event and are not cached, so a later request
                // tries them again.
                GetWebImage();
            }
            else
            {
                Texture2D image = DownloadHandlerTexture.GetContent(uwr);
                if (image == null)
                {
                    GetWebImage();
                    yield break;
                }
                AddCache(url, image);
                DownLoaded?.Invoke(url);

                if (downLoadUrls.Count > 0)
                {
                    GetWebImage(downLoadUrls.Dequeue());
                }
            }
        }
    }

    public static Action<string> DownLoaded;

    /// <summary>
    /// 刷新当前队列下载任务
    /// </summary>
    /// <param name="urls"></param>
    public static void RefreshDownLoad(params string[] urls)
    {
        // Only pending URLs are dropped. A download already running still finishes, is cached and
        // raises DownLoaded.
        downLoadUrls.Clear();
        for (int i = 0; i < urls.Length; i++)
        {
            downLoadUrls.Enqueue(urls[i]);
        }
        Ins.GetWebImage();
    }

    /// <summary>
    /// 不刷新当前队列下载任务
    /// </summary>
    /// <param name="urls"></param>
    public static void AddDownLoad(params string[] urls)
    {
        for (int i = 0; i < urls.Length; i++)
        {
            if (!string.IsNullOrEmpty(urls[i]))
            {
                downLoadUrls.Enqueue(urls[i]);
            }
        }
        Ins.GetWebImage();
    }

    /// <summary>
    /// If the URL is already present, its entry moves to the end and the texture passed in is not
    /// stored. Otherwise, when 6 entries are held, index 0 (the least recently used) is dropped
    /// before the new entry is appended.
    /// </summary>
    private static void AddCache(string url, Texture2D tex, byte[] data = null)
    {
        if (cacheUrls.Contains(url))
        {
            int index = cacheUrls.IndexOf(url);
            cacheUrls.Add(url);
            cacheImages.Add(cacheImages[index]);
            cacheUrls.RemoveAt(index);
            cacheImages.RemoveAt(index);
            Resources.UnloadUnusedAssets();
            return;
        }

        if (cacheUrls.Count >= cacheCount)
        {
            cacheUrls.RemoveAt(0);
            cacheImages.RemoveAt(0);
        }
        cacheUrls.Add(url);
        cacheImages.Add(tex);
    }

    /// <summary>
    /// 获取本地缓存TEXTURE
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public static Texture2D GetCacheImage(string url)
    {
        // A hit also moves the entry to the end, so reading an image shields it from eviction.
        int index = cacheUrls.IndexOf(url);
        if (index != -1)
        {
            Texture2D tex = cacheImages[index];
            cacheUrls.Add(url);
            cacheImages.Add(tex);
            cacheUrls.RemoveAt(index);
            cacheImages.RemoveAt(index);
            return tex;
        }
        return null;
    }

    private static Texture2D GetTexure(byte[] data)
    {
        Texture2D texture = new Texture2D(8000, 4000);
        texture.anisoLevel = 16;
        texture.LoadImage(data);
        return texture;
    }
}
