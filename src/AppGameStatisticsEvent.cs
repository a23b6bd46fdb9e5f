/// <summary>
/// Ad ids (rows of the adattribute table); EvenValue holds ints because callers pass them uncast.
/// </summary>
public static class AppGameStatisticsEvent
{
    public static class EvenValue
    {
        public const int chouJiang = 7;// 抽奖
        public const int treatPig = 9;// 广告治疗
        public const int games_money = 42;// 金币不足
    }
}
