/*
 * Shows one pig entry of RoomView by switching between two child slots, as chosen by the
 * m_bShuiPian flag.
 */
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class RoomPigItemslot : UIItemSlot
{
    protected override void OnReset ()
    {
        base.OnReset ();
        RoomView.PigData data = GetItemData<RoomView.PigData> ();
        if (data.m_bShuiPian) {
            // The true argument also searches inactive children, which is needed because one of
            // the two child slots is always hidden.
            var pigUnlock = GetComponentInChildren<PigUnlockItemSlot> (true);
            pigUnlock.gameObject.SetActive (true);

            var pig = GetComponentInChildren<PigItemslot> (true);
            pig.gameObject.SetActive (false);
            pigUnlock.item = data.m_pig;
            pigUnlock.OnReset ();
        } else {
            var pig = GetComponentInChildren<PigItemslot> (true);
            pig.gameObject.SetActive (true);
            var pigUnlock = GetComponentInChildren<PigUnlockItemSlot> (true);
            pigUnlock.gameObject.SetActive (false);

            pig.item = data.m_pig;
            // Unlike the unlock slot, the pig slot is reset with this slot's index.
            pig.OnReset (nIndex);
        }

    }

}
