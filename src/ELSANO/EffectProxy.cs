/*
 * Replays a loaded effect and later hands it back to EffectManager for removal by sfxId. Play
 * restarts every child particle system and animation at playSpeed. It then schedules StopPlayer
 * after the first child's EffectInstance duration when that effect does not loop, after ftime when
 * ftime is positive, or at once when that child has no EffectInstance. Setting IsHasLoadEffect to
 * true first swaps "AdditiveContort" shaders to the old variant. OnDestroy also removes the
 * effect.
 */
using UnityEngine;

namespace ELSANO
{
    public class EffectProxy : MonoBehaviour
    {

		[HideInInspector]
		public long sfxId;
		[HideInInspector]
		public string effectName;
        [HideInInspector]
        public float playSpeed = 1f;
		[HideInInspector]
		public float ftime =-1;//动态上调时间
		[HideInInspector]
		public bool follow = false;		

		protected bool m_isLoadEffect = false;
		public bool IsHasLoadEffect {
			get
			{ 
				return m_isLoadEffect;  
			}
			set
			{
				// The shader swap runs on every true assignment, even when the flag is already
				// true.
				if (value == true)
				{
					DealSfxconsort();
				}
				m_isLoadEffect = value;
			}
		}

		private void OnDestroy()
		{
			IsHasLoadEffect = false;
			StopPlayer();
		}

        void Start()
        {
        }

		public void Play()
		{
			if (!IsHasLoadEffect)
			{
				// Play only logs here and carries on.
				Debug.LogError("Not Find EffectInstance");
			}
			// Drops every pending StopPlayer, so replaying restarts the timers.
			CancelInvoke("StopPlayer");
			// Expects the effect as the first child; with no child, GetChild throws.
			EffectInstance effInstance =  gameObject.transform.GetChild(0).gameObject.GetComponent<EffectInstance>();
			ParticleSystem[] parSystem = this.gameObject.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < parSystem.Length; i++)
			{
				// Stopping before Play makes a running system start again from the beginning.
				parSystem[i].Stop();
				parSystem[i].Play();
				parSystem[i].enableEmission = true;
                parSystem[i].playbackSpeed = playSpeed;
			}
			Animation[] animations = this.gameObject.GetComponentsInChildren<Animation>();
			for (int i = 0; i < animations.Length; i++)
			{
                foreach (AnimationState ani in animations[i])
                    ani.speed = playSpeed;
                animations[i].Stop();
                animations[i].Play();
			}
			if (effInstance != null)
			{
				// A looping effect gets no duration timer, so only ftime or OnDestroy removes it.
				if (!effInstance.m_bLoop)
				{
					Invoke("StopPlayer", effInstance.m_fDuration);
				}
			}
			else
			{
				StopPlayer();
			}
			// Both timers can be pending; whichever fires first removes the effect.
			if(ftime>0.0f)
			{
				Invoke("StopPlayer", ftime);
			}
		}


		private void DealSfxconsort()
		{
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
			for (int j = 0; j < renderers.Length; j++)
			{
				// These are shared material references, so the swap reaches every renderer using
				// them.
				Material[] theMaterials = renderers[j].sharedMaterials;
				for (int mc = 0; mc < theMaterials.Length; mc++)
				{
					if (theMaterials[mc] != null)
					{
						if (theMaterials[mc].shader.name.Contains("AdditiveContort"))
						{
							theMaterials[mc].shader = Shader.Find("Particles/AdditiveContortOld");
							renderers[j].gameObject.layer = LayerMask.NameToLayer("PostLayer");//上一个层的后处理 -> 不上后处理
							// Only the first matching material on each renderer is changed.
							break;
						}
					}
				}
			}
		}

		private void StopPlayer()
		{
			// Skips removal once the manager is gone.
			if (EffectManager.Instance != null)
			{
				EffectManager.Instance.RemoveEffect(sfxId);
			}
		}
    }
}
