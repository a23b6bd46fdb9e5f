/*
 * Four UI layers, numbered zero to three in declaration order.
 */
namespace ELSANO
{
	public enum FormLayer
	{
		UI_MAIN,
		UI_CINEMA,
		UI_HINT,	// 跑马灯
		UI_WAITING, // 包含SceneLoading
	};
}
