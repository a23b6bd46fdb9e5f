using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace ELSANO
{
    public class EffectManager : MonoBehaviour
    {
        static EffectManager m_Instance;
        long m_curSfxId;
        long sfx2_id;
        Dictionary<string, List<EffectProxy>> m_sfxCache = new  Dictionary<string,List<EffectProxy>>();
        Dictionary<long, EffectProxy> m_Effects = new Dictionary<long, EffectProxy>();

        List<long> m_TmpKeys = new List<long>();

        EffectManager()
        {
            m_curSfxId = 0;
            m_Effects.Clear();
        }

        public static EffectManager Instance
        {
            get { return m_Instance; }
        }


        void Awake()
        {
            m_Instance = this;
        }

        public Transform GetEffectTransform(long id)
        {
            if (m_Effects.ContainsKey(id))
                return m_Effects[id].gameObject.transform;
            return null;
        }

        public bool HasEffect(long id)
        {
            return m_Effects.ContainsKey(id);
        }

        public EffectProxy GetEffectProxy(long id)
        {
            if (HasEffect(id)== false)
            {
                return null;
            }
            return m_Effects[id];
        }

        public bool SetPosition(long id, Vector3 position)
        {
            if (m_Effects.ContainsKey(id))
            {
                m_Effects[id].gameObject.transform.position = position;
                return true;
            }
            return false;
        }

        public bool SetRotation(long id, Quaternion q)
        {
            if (m_Effects.ContainsKey(id))
            {
                m_Effects[id].gameObject.transform.rotation = q;
                return true;
            }
            return false;
        }

        public bool SetPlaySpeed(long id, float playSpeed)
        {
            if (m_Effects.ContainsKey(id))
            {
                m_Effects[id].playSpeed = playSpeed;
                return true;
            }
            return false;
        }

        public bool SetlocalScale(long id, Vector3 scale)
        {
            if (m_Effects.ContainsKey(id))
            {
                m_Effects[id].gameObject.transform.localScale = scale;
                return true;
            }
            return false;
        }

        public void RemoveEffect(long id)
        {
            if (id == -1)
                return;
            EffectProxy eProxy = null;
            if (m_Effects != null && m_Effects.TryGetValue(id, out eProxy) == true)
            {
                GameObject.Destroy(eProxy.gameObject);
                m_Effects.Remove(id);
            }
        }
         
        public void DeInit()
        {
            List<EffectProxy> effects = new List<EffectProxy>();
            foreach (var item in m_Effects)
            {
                if (item.Value != null)
                {
                    effects.Add(item.Value);
                }
            }
            m_Effects.Clear();

            for (int i = 0; i < effects.Count; i++)
            {
                #if UNITY_EDITOR
                Debug.Log("删除特效" + effects[i].name);
                #endif
                effects[i].IsHasLoadEffect = false;
                GameObject.DestroyImmediate(effects[i].gameObject);
            }
            foreach (var list in m_sfxCache)
            {
                for (int i = 0; i < list.Value.Count; i++)
                {
                    GameObject.DestroyImmediate (list.Value[i].gameObject);
                } 
            }
            m_sfxCache.Clear();
        }


        public long PlayEffect(MonoBehaviour holder, string effectName, GameObject target, bool follow, bool isFlush = false, LoadFinishedProcessor.LoadFinishedCallback loadFinishedCallback = null, float time=-1)
        {
            Vector3 targetPos = Vector3.zero;
            Quaternion targetRot = Quaternion.identity;

            if (follow == false)
            {
                targetPos = target.transform.position;
                targetRot = target.transform.rotation;
            }

            return PlayEffect(holder, effectName, target, follow, targetPos, targetRot, new Vector3(1,1,1), isFlush, loadFinishedCallback, false, 1, time);
        }
        // 需要自己删除 
        public long PlayEffect2(MonoBehaviour holder, string effectName, GameObject target, bool follow, bool isFlush = false, LoadFinishedProcessor.LoadFinishedCallback loadFinishedCallback = null)
        {
            Vector3 targetPos = Vector3.zero;
            Quaternion targetRot = Quaternion.identity;

            if (follow == false)
            {
                targetPos = target.transform.position;
                targetRot = target.transform.rotation;
            }

            sfx2_id = PlayEffect(holder, effectName, target, follow, targetPos, targetRot, new Vector3(1, 1, 1), isFlush, loadFinishedCallback);
            return sfx2_id;
        }

        public long PlayEffectForUI(MonoBehaviour holder, string effectName, GameObject target, bool follow, bool isFlush = false, LoadFinishedProcessor.LoadFinishedCallback loadFinishedCallback = null)
        {
            Vector3 targetPos = Vector3.zero;
            Quaternion targetRot = Quaternion.identity;

            if (follow == false)
            {
                targetPos = target.transform.position;
                targetRot = target.transform.rotation;
            }

            return PlayEffect(holder, effectName, target, follow, targetPos, targetRot, new Vector3(1, 1, 1), isFlush, loadFinishedCallback, true);
        }

        public long PlayEffect(MonoBehaviour holder, string effectName, GameObject target, bool follow, 
            Vector3 targetPos, Quaternion targetRot, Vector3 targetScale, bool isFlush = false, LoadFinishedProcessor.LoadFinishedCallback loadFinishedCallback = null,
            bool isUI = false, float SFXscale = 1,float time = -1)
        {
            PlayEffectFromAssert(holder, effectName, target, follow, targetPos, targetRot, targetScale, m_curSfxId,isFlush, loadFinishedCallback, isUI, SFXscale, time);
            m_curSfxId++;
            return m_curSfxId - 1;
        }

        void PlayEffectFromAssert(MonoBehaviour holder, string effectName, GameObject target, bool follow, 
            Vector3 targetPos, Quaternion targetRot, Vector3 targetScale, long sfxId, bool isFlush = false, LoadFinishedProcessor.LoadFinishedCallback loadFinishedCallback = null,
            bool isUI = false, float SFXscale = 1, float time = -1)
        {
            if (follow && target == null)
                return;
            EffectProxy eProxy = CreateEffectProxy( effectName);
            eProxy.follow = follow;
            eProxy.ftime = time;

            if (follow)
            {
                eProxy.transform.parent = target.transform;
				eProxy.transform.localPosition = Vector3.zero;
				eProxy.transform.localRotation = Quaternion.identity;
                eProxy.transform.localScale = targetScale;
            }
			else
			{
				eProxy.transform.position = targetPos;
				eProxy.transform.rotation = targetRot;
                eProxy.transform.localScale = targetScale;
			}

            eProxy.sfxId = sfxId;
            m_Effects.Add(m_curSfxId, eProxy);
           
            eProxy.gameObject.SetActive(true);

            if (eProxy.IsHasLoadEffect == false)
            {
                string path = ResourcePath.SFXDir + effectName;
                LoadEffectFinishedProcessor proc = new LoadEffectFinishedProcessor();
                proc._callBack = loadFinishedCallback;
                proc.isUIEffect = isUI;
                proc.sfxId = sfxId;
                proc.sfxScale = SFXscale;
                ResourceManager.Instance.StartCoroutine(ResourceManager.Instance.LoadAsset(path, Path.GetFileNameWithoutExtension(path), proc));            

            }
            else 
            { 
                eProxy.Play();
            }
            
        }

        public EffectProxy CreateEffectProxy(string effectName)
        {
            EffectProxy eProxy = null;
            if (eProxy == null)
            {
                eProxy = new GameObject(effectName) {
                   transform = { parent = AppGame.Instance._SfxRoot.transform }
                }.AddComponent<EffectProxy>();

            }
            eProxy.effectName = effectName;
            return eProxy;
        }

        public void FreeEffectProxy(EffectProxy effectProxy)
        {
        }
    }
}
