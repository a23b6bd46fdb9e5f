namespace ELSANO
{
	public enum FormType
	{
		/// <summary>
		/// NONE is 0, the value of an unassigned form field.
		/// </summary>
		FORM_TYPE_NONE = 0,//base ctr type 
		FORM_TYPE_LOGIN = 1,
		FORM_TYPE_LOADING = 2,//mainLogin
		FORM_TYPE_MAINVIEW = 3,
		FORM_TYPE_SHOP = 4,
		/// <summary>
		/// From SHOP = 4 on, values count up implicitly: SHOP_Training 5, BUYPIG 6, and so on;
		/// inserting a member mid-list renumbers all after it.
		/// </summary>
		FORM_TYPE_SHOP_Training,
		FORM_TYPE_BUYPIG,
		FORM_TYPE_BUBBLINGBOX,
		FORM_TYPE_BUBBLINGBOXONLYONE,
		FORM_TYPE_CurePigView,
		FORM_TYPE_Bag,              //物品背包
		FORM_TYPE_ShiCao,           //食槽打开
		FORM_TYPE_Relive,           //复活界面
		FORM_TYPE_SellPigView,      //出售猪UI
		FORM_TYPE_InUPLv,			//升级确认界面
		FORM_TYPE_UnLock,			//解锁
		FORM_TYPE_UnLockRoom,
		FORM_TYPE_BuyView,
		FORM_TYPE_AccelerateView,		//加速界面
		FORM_TYPE_TrainingBuyView,		//饲料购买界面
		FORM_TYPE_MessageBox,		//弹窗
		FORM_TYPE_ShengZhangView,		//猪的成长数据
		FORM_TYPE_EmployeeView,			//员工界面
		FORM_TYPE_EmployeeTips,			//员工提示界面
		FORM_TYPE_QuestView,			//答题任务界面
		FORM_TYPE_CJQuestView,			//挑战答题界面
		FORM_TYPE_AcceptQuestView,			//接受答题任务界面
		FORM_TYPE_Mapview,				//地图界面
		FORM_TYPE_MessageBox1,		//弹窗
		FORM_TYPE_ChoosePig,
		FORM_TYPE_ReadyView,			//收猪界面
		FORM_TYPE_ResultView,			//鲍米花抽奖结果
		FORM_TYPE_ShuiPianView,			//水饺界面
		FORM_TYPE_BaoMihuaView,			//抽奖界面
		FORM_TYPE_ChouJiangView,		//抽奖界面
		FORM_TYPE_GroupVisitingView,	//参观
		FORM_TYPE_OpenDoorView,			//开门
		FORM_TYPE_GuideView,            //引导弹框
		FORM_TYPE_LoveNumView,          //评级变更弹框
		FORM_TYPE_OrderView,            //订单界面
		FORM_TYPE_RoomView,             //房间界面
		FORM_TYPE_VPicView,
		FORM_TYPE_vSellPigView,      //拍卖界面
		FORM_TYPE_AllRoomInfoView,   //房间介绍界面
		FORM_TYPE_QuestAnswerView,   //问答完成界面
		FORM_TYPE_RichengView,       //点击日程触发的界面
		FORM_TYPE_BBUplvView,        //baobao升级界面
		FORM_TYPE_CMUplvView,        //chuM升级界面
		FORM_TYPE_VisitorBuyPigView, //参观界面买猪界面
		/// <summary>
		/// Last member, value 49; add new forms after it to keep earlier numbers.
		/// </summary>
		FORM_TYPE_MessageBox3,        //提示弹窗
	};
}
