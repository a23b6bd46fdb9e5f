/// <summary>
/// Ad ids (rows of the adattribute table) used by the rest room.
/// </summary>
public enum VideoPos
{
    GetXiaoFeiXiang = 6,// 休息室
    CoinNotEnought = 42// 金币不足
}
