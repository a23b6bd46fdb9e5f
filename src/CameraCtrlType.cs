/// <summary>
/// Camera_None is 0, the value an uninitialised field of this type holds.
/// </summary>
public enum CameraCtrlType
{
	Camera_None,				//need limit on start
	Camera_Follow,				//camera follow player
	Camera_Focus,				//focus obj
	Camera_AnimCinematic,		//动画事件的效果
	Camera_CodeCinematic		//想线程效果的事件
}
