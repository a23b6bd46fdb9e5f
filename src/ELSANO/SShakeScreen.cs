/*
 * State for one screen shake: direction, swing, count, timing and progress.
 */
using UnityEngine;

namespace ELSANO
{
    public struct SShakeScreen
    {
		public bool bOpened;
		public Vector3 vecDirection;
		public float swing;
		public int count;
		public float time;
		public float shaketype;

		public float curTime;
		public float curIndex;
	};
}
