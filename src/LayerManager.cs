using UnityEngine;

/// <summary>
/// Numbers of the named render layers.
/// </summary>
public static class LayerManager
{
    public static int GetLayerCharactor()
    {
        return LayerMask.NameToLayer("Charactor");
    }
}
