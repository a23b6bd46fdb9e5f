/*
 * On Start, lifts the render queue of every material under go that is below m_HeroRenderOder up to
 * m_HeroRenderOder plus add. It does the same for the sortingOrder of each particle system's
 * renderer. Values at or above the threshold are left alone.
 */
using UnityEngine;
//---------
//在子GameObject上挂载这个脚本用于配置特殊序列.
//---------
namespace ELSANO
{
    public class SetRenderQueue : MonoBehaviour
    {

        //public 给策划可配置
        public GameObject go;
        public int add = 0;
        /// <summary>
        /// Static, so one value serves every instance; with add 3, queue 2000 becomes 5003, while
        /// 5100 stays.
        /// </summary>
        public static int m_HeroRenderOder = 5000;

        void Start()
        {
            // go must be set in the Inspector, or SetQueue throws.
            SetQueue(go, add);
        }

        public void SetQueue(GameObject go, int addQueue)
        {
            Renderer[] rds = go.GetComponentsInChildren<Renderer>();
            foreach (var rd in rds)
            {
                // Reading materials gives this renderer its own copies, so the shared assets keep
                // their queues.
                var materials = rd.materials;
                for (var m = 0; m < materials.Length; m++)
                {
                    if (materials[m].renderQueue < m_HeroRenderOder)
                    {
                        materials[m].renderQueue = m_HeroRenderOder + addQueue;
                    }
                }
            }

            // Inactive children are not searched, here or above.
            ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>();
            foreach (var ps in pss)
            {
                Renderer render = ps.GetComponent<Renderer>();
                if(null != render)
                {
                    if(render.sortingOrder < m_HeroRenderOder)
                    {
                        render.sortingOrder = m_HeroRenderOder + addQueue;
                    }
                }
            }
        }
    }
}
