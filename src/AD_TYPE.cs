/// <summary>
/// Ad ids (rows of the adattribute table) passed to SeeAdd by the quest, room and sell views.
/// </summary>
public static class AD_TYPE
{
    public const int AD_DIRECT_SPEED = 3;// 广告加速生长
    public const int TASK = 5;// 任务双倍奖励
    public const int AD_LOCK_SPEED = 22;// 广告减少解锁时间
    public const int AD_BUY_NOT_SUCESS = 39;// 双倍售出
}
