/*
 * Completion handlers for asynchronous asset loads, plus two data holders. Processors receive
 * results through OnLoadAssetFinished or OnLoadAssetFinishedFailed, and the base class forwards
 * the result to _callBack. Each subclass first checks its own preconditions and may replace the
 * loaded asset with a created instance: an object under a parent, an effect under an EffectProxy,
 * or a texture set on a RawImage. LoadSceneContext holds the bundle and async handles of a scene
 * load and can unload the bundle; CustomCameraParams is a camera settings record.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ELSANO;

//加载场景的参数
public class LoadSceneContext
{
    public AssetBundle bundle;
    public AssetBundleCreateRequest acrRequest;
    public AsyncOperation asyncOp;

    public void Clear()
    {
    }

    /// <summary>
    /// Unload(true) also destroys objects loaded from the bundle, while false keeps them. Nothing
    /// is unloaded when there is no request or no bundle.
    /// </summary>
    public void UnLoad(bool all = true)
    {
        if (!(acrRequest == null) && !(acrRequest.assetBundle == null))
        {
            acrRequest.assetBundle.Unload(all);
        }
        Clear();
    }
}

public class LoadFinishedProcessor
{
    /// <summary>
    /// Callbacks receive the loaded or created object and the processor itself, so they can read
    /// fields such as isCache or subclass data.
    /// </summary>
    public delegate void LoadFinishedCallback(UnityEngine.Object obj, LoadFinishedProcessor _params);

    public LoadFinishedCallback _callBack;

    //是否从对象池创建的
    public bool isCache;

    //是否通用资源处理
    public bool isCommonAsset;
    //是否自动调整位置
    public bool bSetPos = true;
    public UnityEngine.Object _obj;

    /// <summary>
    /// 加载成功回调
    /// </summary>
    public virtual void OnLoadAssetFinished(UnityEngine.Object obj)
    {
        if (_callBack != null)
            _callBack(obj, this);
    }

    /// <summary>
    /// 加载失败回调
    /// </summary>
    public virtual void OnLoadAssetFinishedFailed(UnityEngine.Object obj)
    {
    }


}

public class LoadAutoMatFinishedProcessor : LoadFinishedProcessor
{
    public GameObject _holder;


    /// <summary>
    /// A destroyed or unset _holder suppresses the callback, since Unity's null check is true for
    /// destroyed objects.
    /// </summary>
    public override void OnLoadAssetFinished(UnityEngine.Object obj)
    {
        if (_holder == null)
            return;

        base.OnLoadAssetFinished(obj);
    }
}

/// <summary>
///加载后生成Object
/// </summary>
public class LoadFinishedCreateObject : LoadFinishedProcessor
{
    public GameObject parentGameObject;

    public LoadFinishedCreateObject()
    {

    }

    public LoadFinishedCreateObject(GameObject parentGameObject, LoadFinishedCallback callFunc)
    {
        this.parentGameObject = parentGameObject;
        this._callBack = callFunc;
    }


    /// <summary>
    /// Does nothing, and makes no callback, when the prefab or the parent is null. The instance
    /// comes from ObjectPool when isCache is set and from Instantiate otherwise. It is spawned at
    /// the parent's world pose, parented with zero local offset and rotation, activated, and passed
    /// to the callback in place of the prefab.
    /// </summary>
    public override void OnLoadAssetFinished(UnityEngine.Object prefabObject)
    {

        if (prefabObject != null && parentGameObject != null)
        {
            Vector3 pos = Vector3.zero;
            Quaternion rot = Quaternion.identity;
            if (parentGameObject != null)
            {
                pos = parentGameObject.transform.position;
                rot = parentGameObject.transform.rotation;
            }

            GameObject go = null;
            if (isCache)
                go = ObjectPool.Instance.CreateObject(prefabObject as GameObject, pos, rot);
            else
                go = UnityEngine.Object.Instantiate(prefabObject, pos, rot) as GameObject;

            if (parentGameObject != null)
                go.transform.parent = parentGameObject.transform;

            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;

            go.SetActive(true);
            base.OnLoadAssetFinished(go);
        }
    }
}




internal class LoadEffectFinishedProcessor : LoadFinishedProcessor
{
    public long sfxId;
    public float sfxScale = 1.0f;
    public bool isUIEffect;

    /// <summary>
    /// If the effect id is still registered and the load produced nothing, the registration is
    /// removed; no callback is made.
    /// </summary>
    public override void OnLoadAssetFinishedFailed(UnityEngine.Object prefabObject)
    {
        if (!EffectManager.Instance.HasEffect(sfxId))
        {
            return;
        }
        if (prefabObject == null)
        {
            EffectManager.Instance.RemoveEffect(sfxId);
            return;
        }
    }

    public override void OnLoadAssetFinished(UnityEngine.Object prefabObject)
    {
        // The effect may have been removed while loading; in that case the result is dropped
        // without a callback.
        if (!EffectManager.Instance.HasEffect(sfxId))
        {
            return;
        }
        if (prefabObject == null)
        {
            EffectManager.Instance.RemoveEffect(sfxId);
            return;
        }

        EffectProxy efffectProxy = EffectManager.Instance.GetEffectProxy(sfxId);
        if (efffectProxy == null)
        {
            return;
        }

        GameObject go = null;
        // Created at the origin, then moved under the proxy with zero local offset and a uniform
        // sfxScale; e.g. a value of 2 makes it twice its prefab size.
        go = UnityEngine.Object.Instantiate(prefabObject, Vector3.zero, Quaternion.identity) as GameObject;

        go.transform.parent = efffectProxy.gameObject.transform;

        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;

        float scale = sfxScale;
        go.transform.localScale = new Vector3(scale, scale, scale);

        // The proxy is marked loaded and started before the callback sees the instance.
        efffectProxy.IsHasLoadEffect = true;
        efffectProxy.Play();

        base.OnLoadAssetFinished(go);
    }
}




/// <summary>
/// Plain settings record; the second constructor copies each field from another instance.
/// </summary>
public class CustomCameraParams
{
    public int layer;
    public bool isOrtho;
    public float orthoSize;
    public int cullingMask;
    public float fov;
    public float depth;
    public CameraClearFlags clearFlags;
    public float nearClip;
    public float farClip;
    public Color backgroundColor;
    public float aspect;
    public Vector2 OffsetPercent;

    public CustomCameraParams()
    {
    }
    public CustomCameraParams(CustomCameraParams other)
    {
        layer = other.layer;
        isOrtho = other.isOrtho;
        orthoSize = other.orthoSize;
        cullingMask = other.cullingMask;
        fov = other.fov;
        depth = other.depth;
        clearFlags = other.clearFlags;
        nearClip = other.nearClip;
        farClip = other.farClip;
        backgroundColor = other.backgroundColor;
        aspect = other.aspect;

        OffsetPercent = new Vector2(other.OffsetPercent.x, other.OffsetPercent.y);
    }
}

public class LoadFinishedUITexture : LoadFinishedProcessor
{
    public GameObject _holder;
    public RawImage _uiTexture;    


    /// <summary>
    /// Marks this processor as a common asset load by default.
    /// </summary>
    public LoadFinishedUITexture()
    {
        isCommonAsset = true;
    }

    public override void OnLoadAssetFinished(UnityEngine.Object obj)
    {
        if (_holder == null)
        {
            return;
        }
        if (_uiTexture != null)
        {
            // obj as Texture gives null for a non-texture asset, which leaves the RawImage without
            // a texture; the callback still runs with obj.
            _uiTexture.texture = obj as Texture;
        }
        base.OnLoadAssetFinished(obj);
    }
}
