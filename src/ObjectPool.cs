using UnityEngine;

/// <summary>
/// Makes scene objects for the loaders. Nothing is ever handed back, so each request is a new
/// instance.
/// </summary>
public class ObjectPool
{
    private static ObjectPool mInstance = new ObjectPool();

    public static ObjectPool Instance
    {
        get
        {
            return mInstance;
        }
    }

    public GameObject CreateObject(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        return Object.Instantiate(prefab, pos, rot);
    }
}
