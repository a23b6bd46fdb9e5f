using System;
using UnityEngine;
using ELSANO;
using Object = UnityEngine.Object;

/// <summary>
/// Small GameObject helpers: searching a subtree by name, adding children and models, layers,
/// shaders and the camera's view corners.
/// </summary>
public static class UnityHelper
{
    /// <summary>
    /// First object named name in root's subtree, root included. Without includeInactive a hidden
    /// match does not count, and a shown one further on is looked for instead.
    /// </summary>
    public static GameObject Find(GameObject root, string name, bool includeInactive = false)
    {
        if (root == null)
            return null;
        GameObject go = Tools.GetGameobjectByName(root.transform, name);
        if (go == null || includeInactive || go.activeInHierarchy)
            return go;
        foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
        {
            if (t.name == name)
                return t.gameObject;
        }
        return null;
    }

    /// <summary>
    /// First object in root's subtree whose name contains part.
    /// </summary>
    public static GameObject FindContain(GameObject root, string part, bool includeInactive)
    {
        if (root == null)
            return null;
        foreach (Transform t in root.GetComponentsInChildren<Transform>(includeInactive))
        {
            if (t.name.Contains(part))
                return t.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Instantiates prefab as a child of parent, with a reset local transform and parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    /// <summary>
    /// Loads the asset name from the bundle folder dir and instantiates it under parent; null when
    /// the asset is not there.
    /// </summary>
    public static GameObject AddModelByAssetBundle(GameObject parent, string name, string dir)
    {
        GameObject prefab = ResourceManager.Instance.GetAsset(name, dir) as GameObject;
        if (prefab == null)
            return null;
        GameObject go = Object.Instantiate(prefab);
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return go;
    }

    /// <summary>
    /// Bundles built for the phone show pink in the Editor; finding each shader again by name
    /// fixes that. Nothing to do on the phone.
    /// </summary>
    public static void ChangeErrorShader(GameObject go)
    {
#if UNITY_EDITOR
        if (go == null)
            return;
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material m in r.sharedMaterials)
            {
                if (m != null && m.shader != null)
                    m.shader = Shader.Find(m.shader.name);
            }
        }
#endif
    }

    public static void ChangeShader(GameObject go)
    {
        ChangeErrorShader(go);
    }

    /// <summary>
    /// The four corners of the camera's view dist in front of it: bottom left, top left, top
    /// right, bottom right.
    /// </summary>
    public static Vector3[] GetCameraFovPositionByDistance(Camera cam, float dist)
    {
        return GetCameraFovPositionByDistanceBypos(cam, dist, cam.transform.position);
    }

    /// <summary>
    /// As GetCameraFovPositionByDistance, for the camera standing at pos.
    /// </summary>
    public static Vector3[] GetCameraFovPositionByDistanceBypos(Camera cam, float dist, Vector3 pos)
    {
        Transform t = cam.transform;
        float halfHeight = dist * (float)Math.Tan(cam.fieldOfView * 0.5 * Math.PI / 180.0);
        float halfWidth = halfHeight * cam.aspect;
        Vector3 center = pos + t.forward * dist;
        Vector3 up = t.up * halfHeight;
        Vector3 right = t.right * halfWidth;
        return new Vector3[]
        {
            center - right - up,
            center - right + up,
            center + right + up,
            center + right - up
        };
    }

    /// <summary>
    /// Coins as shown on the HUD: 9999, 12.3K, 4.5M.
    /// </summary>
    public static string MoneyShow(int money)
    {
        if (money >= 10000000)
            return string.Format("{0:0.#}M", Math.Floor(money / 100000.0) / 10.0);
        if (money >= 10000)
            return string.Format("{0:0.#}K", Math.Floor(money / 100.0) / 10.0);
        return money.ToString();
    }

    /// <summary>
    /// Shows or hides go's children but leaves go itself (its collider and scripts) as it is.
    /// </summary>
    public static void SetActiveNoParent(GameObject go, bool on)
    {
        if (go == null)
            return;
        foreach (Transform child in go.transform)
        {
            child.gameObject.SetActive(on);
        }
    }

    public static void SetGameObjectLayer(GameObject go, int layer)
    {
        if (go == null)
            return;
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = layer;
        }
    }
}
