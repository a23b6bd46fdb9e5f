namespace ELSANO
{
	public enum VisitorState
	{
		/// <summary>
		/// Wait is 0, so a fresh field starts in Wait; BuyTickt is 5.
		/// </summary>
		Wait = 0,         //在外等待 (停留在创建点不消失)
		GoToVisit,        //走向房间
		Visiting,         //在房间参观 (停留在房间中不消失)
		GoHome,           //回家
		ToDoor,           //走向门口
		BuyTickt,         //买票
	}
}
