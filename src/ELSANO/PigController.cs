/*
 * An empty MonoBehaviour base; its virtual Update does nothing until a subclass overrides it.
 */
using UnityEngine;

namespace ELSANO
{
    public class PigController : MonoBehaviour
    {
        protected virtual void Update()
        {
        }
    }
}
