/*
 * Singleton root of the UI. On Awake it registers itself, survives scene loads and builds two
 * layer stacks as child objects, keyed by layer number. GetForm reuses a closed cached form whose
 * object name matches the prefab name. On a miss it instantiates the prefab from ResourceManager
 * and caches the new form. Create renames each instance to its prefab path because reuse depends
 * on that name. ClearAllForms empties every stack and destroys every cached form.
 * Form.CloseAndDestroy removes a single form from the cache.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

namespace ELSANO
{
	public class FormManager : MonoBehaviour
	{
		private static FormManager mInstance = null;
		private List<Form> mCacheForms = new List<Form>();
		private Dictionary<int, UILayerStack> layerstacks = new Dictionary<int, UILayerStack>();
		[HideInInspector]
		public static FormManager Instance
		{
			get
			{
				return mInstance;
			}
		}
		//层遮罩
		public int unActiveLayerMask
		{
			get;
			set;
		}
		public int ActiveLayerMask
		{
			get;
			set;
		}

		//名字界面遮罩
		//MainUILayer和DialogLayerMask的大于的层级
		public int NameGuilLayerMask
		{
			get;
			set;
		}

		private Camera mUiCamera;

		void Awake()
		{
			// Instance is assigned before the AddComponent calls below, so code run during them
			// already finds FormManager.Instance.
			mInstance = this;
			DontDestroyOnLoad(transform.gameObject);
			CreateUILayer<MainUILayer>("MainUILayer", 0);//MainUILayer
			CreateUILayer<HintUILayer>("HintUILayer", 2);//HintUILayer
			// Searches this object and its parents; yields null if no Camera is found.
			mUiCamera = GetComponentInParent<Camera>();
			
		}

		void Start()
		{
		}

		public void ShowNameGuilLayer(bool isShow)
		{
		}

		public GameObject QueryRoot()
		{
			return gameObject;
		}

		public Camera GetUiCamera()
		{
			return mUiCamera;
		}

		public void EnableAudioListener()
		{
		}

		public void EnableCameraAdaptation(bool enableCamera)
		{
		}

		/// <summary>
		/// 创建界面层
		/// </summary>
		public void CreateUILayer<T>(string name, int layer) where T : UILayerStack
		{

			GameObject go = new GameObject()
			{
				name = name,
				transform =
				{
					parent = transform,
					localPosition = Vector3.zero,
					localRotation = Quaternion.identity,
					localScale = Vector3.one
				},
				layer = gameObject.layer,
			};

			T layerStack = go.AddComponent<T>();
			layerStack.Layer = layer;
			// Dictionary.Add throws if a stack already exists for this layer number, so each
			// number can be created only once.
			layerstacks.Add(layer, layerStack);
		}

		/// <summary>
		/// 释放界面资源
		/// </summary>
		public void ClearAllForms()
		{
			StopAllCoroutines();

			foreach (var p in layerstacks)
			{
				p.Value.ClearAllForms();
			}

			// Cached forms are destroyed after the stacks are cleared, and the list is then
			// emptied so no destroyed form stays cached.
			for(int i=0; i<mCacheForms.Count; i++)
			{
				UnloadTextures(mCacheForms[i].gameObject);
				Destroy(mCacheForms[i].gameObject);
			}
			mCacheForms.Clear();
		}

		public Form Create(string prefabPathName, GameObject parent)
		{
			GameObject gObj = null;
			UnityEngine.Object resultObj = null;
			resultObj = ResourceManager.Instance.GetGui(prefabPathName);
            if (resultObj == null)
            {
                Debug.Log(prefabPathName);
            }
			if ( resultObj != null )
			{
				// The cast uses as, so an asset that is not a GameObject leaves gObj null and
				// Create returns null.
				gObj = Instantiate(resultObj) as GameObject;
			}
			if (gObj != null)
			{
				if (parent != null)
				{
					gObj.transform.parent = parent.transform;
				}
				gObj.transform.localScale = Vector3.one;
				gObj.transform.localPosition = Vector3.zero;
				gObj.transform.localRotation = Quaternion.identity;
				//小心 改变预制名会引起关系引起关系混乱
				gObj.name = prefabPathName;
			}

			if (gObj != null)
			{
				Form panelform = gObj.GetComponent<Form>();
				if (panelform == null)
				{
					Debug.LogError(prefabPathName + "not have form");
				}
				// Null, after an error is logged, when the prefab has no Form component.
				return panelform;
			}
			return null;
		}

		private static Form GetFreeInCache(ref List<Form> lists,
		                                   string cellPrefabName)
		{
			Form freeCell = null;
			
			for (int i = 0; i < lists.Count; i++)
			{
				// A cached form is reused only when its name equals the requested prefab name and
				// it is closed; the first match wins.
				if (lists[i].gameObject.name == cellPrefabName && lists[i].IsClosed())
				{
					freeCell = lists[i];
					break;
				}
			}
			
			if (freeCell == null)
			{

				// On a miss the new instance is created without a parent and cached; a failed
				// create is not cached, and null is returned.
				freeCell = Instance.Create(cellPrefabName, null);
				if (freeCell != null)
				{
					lists.Add(freeCell);
				}
			}
			return freeCell;
		}

		public Form Find(string formName)
		{
			Form form = null;
			GameObject gObj = null;
			gObj = UnityHelper.Find(this.QueryRoot(), formName, true);
			if (gObj != null)
			{
				form = gObj.GetComponent<Form>();
			}
			
			return form;
			
		}



		/// <summary>
		/// 获取游戏form   From Create obj
		/// </summary>
		/// <returns>The form.</returns>
		/// <param name="formName">Form name.</param>
		/// <param name="parent">Parent.</param>
		public Form GetForm(string  formName, GameObject parent)
		{
			Form form = GetFreeInCache(ref mCacheForms, formName);
			//get from cache
			if (form != null)
			{
				//find parent
				if (parent != null)
				{
					form.gameObject.transform.parent = parent.transform;
				}
				else
				{
					form.gameObject.transform.parent = this.QueryRoot().transform;
				}
				// Every fetch, cached or new, resets the local position to (0, 0, -1000) and the
				// scale to one.
				form.gameObject.transform.localPosition = new Vector3(0, 0, -1000);
				form.gameObject.transform.localScale = new Vector3 (1, 1, 1);
			}
			return form;
		}

		private void UnloadTextures(GameObject root)
		{
		}

		public void RemoveCacheForm(Form item)
		{
			mCacheForms.Remove(item);
		}

	



	}


}
