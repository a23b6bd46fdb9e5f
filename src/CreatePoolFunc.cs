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

    public static void EnterFunc(BubblingBox box)
    {
        box.Close();
    }

    public static void DeleteForm(BubblingBox box)
    {
        if (box != null)
            Object.Destroy(box.gameObject);
    }
}
