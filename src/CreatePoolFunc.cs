using UnityEngine;
using ELSANO;

/// <summary>
/// Pool callbacks for the hint bubbles of HintUILayer.
/// </summary>
public static class CreatePoolFunc
{
    public static BubblingBox CreateBubblingBox()
    {
        return FormManager.Instance.Create("BubblingBox", HintUILayer.Instance.gameObject) as BubblingBox;
    }

    public static void EnterFunc(BubblingBox b)
    {
        b.Close();
    }

    public static void DeleteForm(BubblingBox b)
    {
        if (b != null)
            Object.Destroy(b.gameObject);
    }
}
