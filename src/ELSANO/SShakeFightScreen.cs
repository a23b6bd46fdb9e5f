using UnityEngine;

namespace ELSANO
{
	/// <summary>
	/// A struct copies on assignment; edits to a copy never reach the stored original.
	/// </summary>
	public struct SShakeFightScreen
	{
		public bool bOpened;         //是否开启
		public Vector3 vecDirection;
		public int nPreSwing;			//前阶幅度
		public int nShakeSwing;          //当前震动幅度
		public int nPreFrame;           //前阶帧数
		public float nPreCurFrame;       //当前帧数
		public int nPostTime;   //后阶震动时间
		public int nPostCurTime;   //后阶当前震动时间
		public int nShakeState;     //震动状态  0前阶震动  1后阶震动

	};
}
