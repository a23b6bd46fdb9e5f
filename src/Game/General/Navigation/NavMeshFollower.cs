/*
 * Holds a NavMeshAgent and a target Transform, and assigning Target sends the agent to the
 * target's position as it is at that moment; Update is empty, so nothing re-reads the target
 * later.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace Game.General.Navigation
{
    public class NavMeshFollower : MonoBehaviour
    {
        public Action<NavMeshFollower> OnArrive;
        public NavMeshAgent Agent;
        [SerializeField]
        private Transform target;
        public Transform Target
        {
            get { return target; }
            set {
                target = value;
                if(Agent != null && target!=null && gameObject.activeInHierarchy) {
                    // The agent is switched on so the destination can be set, then switched to
                    // match whether this component is enabled.
                    Agent.enabled = true;
                    Agent.destination = target.position;
                    Agent.updateRotation = true;
                    Agent.enabled = this.enabled;
                }
            else if (Agent != null)
                {
                    // A null target or an inactive object leaves the agent disabled.
                    Agent.enabled = false;
                }
            }
        }
        // Update is called once per frame
        void Update()
        {
        }
    }
}
