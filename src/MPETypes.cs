/// <summary>
/// Thirteen named values, Form through Form_UnlockRoom, numbered from zero.
/// </summary>
public enum MPETypes
{
    Form,
    Form_Buy,
    Form_Main,
    Form_Main_ShowRoomUpLv,
    Form_ShiCao,
    Save,
    Form_Map,
    Form_BuyPig,
    Form_GameOrder,
    Form_Quest,
    Form_Room,
    Form_RoomBBHF,
    Form_UnlockRoom
}
