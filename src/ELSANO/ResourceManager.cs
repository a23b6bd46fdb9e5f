/*
 * Loads and caches Unity assets from three sources: asset bundle files under the streaming assets
 * folder, the Resources folder, and a sprite atlas. Callers start LoadAsset through
 * LoadObjectBundle, LoadGameObjectBundle or LoadLoadingTexture. LoadAsset opens a bundle once per
 * path under a per-path lock, files it as an object bundle or a common bundle, then loads one
 * named asset and passes it to a LoadFinishedProcessor. Clean drops only the object bundles, so
 * common bundles and the m_CommonAsset cache outlive it. The Get* methods look up m_CommonAsset by
 * name first and, on a miss, load synchronously and add the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

namespace ELSANO
{
    public class ResourceManager : MonoBehaviour
    {
        /// <summary>
        /// Count of loads in progress, raised by LoadAsset and LoadAssetAllObject and lowered when
        /// they end; IsLoadFinish treats zero or below as idle.
        /// </summary>
        private int ms_loadStatus = 0;
        /// <summary>
        /// The first ResourceManager to run Awake; Instance stays null until then.
        /// </summary>
        static ResourceManager mInstance = null;
        /// <summary>
        /// Asset cache keyed by bare asset name, not by path, and shared by every Get* method and
        /// by common-asset loads. Two assets with the same name in different folders share one
        /// entry, and the first one stored wins.
        /// </summary>
        private Dictionary<string, Object> m_CommonAsset = new Dictionary<string, Object>();
        /// <summary>
        /// Bundles keyed by bundle path that Clean unloads together with every asset loaded from
        /// them.
        /// </summary>
        private Dictionary<string, AssetBundle> m_ObjectBundle = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Bundles keyed by bundle path that Clean leaves loaded; only UnLoadObjectBundle removes
        /// them.
        /// </summary>
        private Dictionary<string, AssetBundle> m_CommonBundle = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Per-path lock, so that only one LoadAsset coroutine at a time opens the file for a given
        /// bundle path.
        /// </summary>
        private ResourceMutex _resource_lock_ = new ResourceMutex();

        public static ResourceManager Instance
        {
            get { return mInstance; }
        }

        public void Init()
        {
            
        }


        public int LoadCount()
        {
            return ms_loadStatus;
        }

        /// <summary>
        /// Also true when the counter has gone below zero, for example after ResetLoadStates runs
        /// while loads are still finishing and those loads then decrement it.
        /// </summary>
        public bool IsLoadFinish()
        {
            return ms_loadStatus <= 0;
        }

        private void Start()
        {
           
        }


        void Awake()
        {
            // A later instance does not replace the singleton and is not destroyed; it just stays
            // unregistered.
            if (ResourceManager.Instance != null)
            {
                return;
            }

            mInstance = this;
            ms_loadStatus = 0;
        }

        void OnDestroy()
        {
            // Only the singleton clears it; a later duplicate leaves it to the first instance.
            if (mInstance != this)
            {
                return;
            }

            ms_loadStatus = 0;
            mInstance = null;
        }

        /// <summary>
        /// Sound effect paths under "SFX/". Being a public field on a MonoBehaviour, Unity
        /// serializes it, so a value set in the inspector replaces these defaults.
        /// </summary>
        public string[] m_PreLoadSfx = new string[] {

            "SFX/sfx_sword_lianji11_112",
            "SFX/sfx_sword_lianji12_112",
            "SFX/sfx_sword_lianji13_112",
            "SFX/sfx_sword_lianji14_112",

            "SFX/sfx_archer_lianji11",
            "SFX/sfx_archer_lianji12",
            "SFX/sfx_archer_lianji13",
            "SFX/sfx_archer_lianji14",

            "SFX/sfx_mage_lianji11",
            "SFX/sfx_mage_lianji12",
            "SFX/sfx_mage_lianji13",
            "SFX/sfx_mage_lianji14",

            "SFX/sfx_warrior_jianguangbaopo_bomb",
            "SFX/sfx_sword_wujisha",
            "SFX/sfx_gunner_explosion",
            "SFX/sfx_mage_ice",
            "SFX/sfx_mage_fenlinzhen",
            "SFX/sfx_mage_tianfa",
            
        };

        /// <summary>
        /// Unload(true) also destroys every asset loaded from these bundles, so objects taken from
        /// an object bundle become invalid after this call. Common bundles and m_CommonAsset
        /// entries are not touched.
        /// </summary>
        public void Clean()
        {
            var iter = m_ObjectBundle.GetEnumerator();
            while (iter.MoveNext())
            {
                iter.Current.Value.Unload(true);
            }
            iter.Dispose();

            m_ObjectBundle.Clear();
        }

        private void BeforeLoadNewScene()
        {
            Clean();
        }

        /// <summary>
        /// True only once LoadAssetBundle has stored a bundle under this exact path, in either map;
        /// a failed or unfinished load returns false.
        /// </summary>
        public bool IsHasAssetbundle(string prefabPath)
        {
            if (m_ObjectBundle.ContainsKey(prefabPath))
            {
                return true;
            }

            if (m_CommonBundle.ContainsKey(prefabPath))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the local folder first and then the raw folder. Both paths append ".assetbundle"
        /// to prefabPath.
        /// </summary>
        public static bool IsExistBundleFile(string prefabPath)
        {
            string localPath = ResourcePath.GetLocalPath() + prefabPath + ".assetbundle";
            if (System.IO.File.Exists(localPath))
            {
                return true;
            }

            string rawPath = ResourcePath.GetRawPath() + prefabPath + ".assetbundle";
            if (System.IO.File.Exists(rawPath))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the path's file name as the asset name, for example "Texture/load/loading3" gives
        /// "loading3".
        /// </summary>
        public Object GetLoadedObjectBundle(string prefabPath)
        {
            string filename = System.IO.Path.GetFileNameWithoutExtension(prefabPath);
            return GetLoadedObjectBundle(prefabPath, filename);
        }

        public Object GetLoadedObjectBundle(string prefabPath, string fileName)
        {
            AssetBundle loadedBundle = GetLoadedBundle(prefabPath);

            if (loadedBundle != null)
            {
                // Any extension is dropped, so "hero.prefab" loads the asset "hero". The result is
                // null when no bundle is loaded under prefabPath.
                fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                return loadedBundle.LoadAsset(fileName);
            }

            return null;
        }

        /// <summary>
        /// Removes the path from both maps, so a later LoadAsset opens the file again. Does nothing
        /// if the bundle is not loaded.
        /// </summary>
        public void UnLoadObjectBundle(string prefabPath, bool unloadAllLoadedObjects)
        {
            AssetBundle loadedBundle = GetLoadedBundle(prefabPath);

            if (loadedBundle != null)
            {
                loadedBundle.Unload(unloadAllLoadedObjects);
                m_ObjectBundle.Remove(prefabPath);
                m_CommonBundle.Remove(prefabPath);
            }
        }

        public void LoadGameObjectBundle(GameObject parentGO, string prefabPath, LoadFinishedProcessor.LoadFinishedCallback _callBack)
        {
            LoadFinishedCreateObject _customParams = new LoadFinishedCreateObject();
            _customParams.parentGameObject = parentGO;
            _customParams._callBack = _callBack;

            // The bundle path's file name is the asset name, as in LoadObjectBundle(path, params).
            LoadObjectBundle(prefabPath, System.IO.Path.GetFileNameWithoutExtension(prefabPath), _customParams);
        }

        public void LoadObjectBundle(string prefabPath, LoadFinishedProcessor _customParams)
        {
            LoadObjectBundle(prefabPath, System.IO.Path.GetFileNameWithoutExtension(prefabPath), _customParams);
        }
        
        public int LoadTexuterMaxCount()
        {
            return 5;
        }

        public int LoadTextureInitCount()
        {
            return 0;
        }

        /// <summary>
        /// For loadid 3 the bundle path is "Texture/load/loading3" and the asset name is
        /// "loading3". UnLoadLoadingTexture builds the same path and unloads the bundle together
        /// with its assets.
        /// </summary>
        public void LoadLoadingTexture(int loadid, LoadFinishedProcessor _customParams)
        {
            string path = string.Format("Texture/load/loading{0}", loadid);
            Instance.LoadObjectBundle(path, _customParams);
        }

        public void UnLoadLoadingTexture(int loadid)
        {
            string path = string.Format("Texture/load/loading{0}", loadid);
            Instance.UnLoadObjectBundle(path, true);
        }
        
        public void LoadObjectBundle(string prefabPath, string fileName, LoadFinishedProcessor _customParams)
        {
            // On a null or empty path only a log line is written, and _customParams gets neither a
            // success nor a failure callback.
            if (string.IsNullOrEmpty(prefabPath))
            {
                Debug.Log("there is not Resource Path : " + prefabPath);
                return;
            }

            StartCoroutine(LoadAsset(prefabPath,fileName, _customParams));
        }

        public AssetBundle GetLoadedBundle(string prefabPath)
        {
            if (m_ObjectBundle.ContainsKey(prefabPath))
            {
                return m_ObjectBundle[prefabPath];
            }

            if (m_CommonBundle.ContainsKey(prefabPath))
            {
                return m_CommonBundle[prefabPath];
            }

            return null;
        }

        /// <summary>
        /// The existence test uses GetLocalPath, but the returned string is built from
        /// GetLocalUrlPath, so the result can be in URL form. When no local file exists, the raw
        /// path is returned whether or not a file is there.
        /// </summary>
        public static string GetAssetResourcePath(string prefabPath)
        {
            string path = "";
            string localPath = ResourcePath.GetLocalPath() + prefabPath + ".assetbundle";
            if (System.IO.File.Exists(localPath))
            {
                path = ResourcePath.GetLocalUrlPath() + prefabPath + ".assetbundle";
            }
            else
            {
                path = ResourcePath.GetRawFilePath() + prefabPath + ".assetbundle";
            }

            return path;
        }

        /// <summary>
        /// Opens prefabPath + ".assetbundle" under the streaming assets folder and files it in the
        /// common or the object map. On failure nothing is stored, and callers detect that through
        /// GetLoadedBundle returning null.
        /// </summary>
        IEnumerator LoadAssetBundle(string prefabPath, bool isCommonAsset)
        {
            string path = System.IO.Path.Combine(Application.streamingAssetsPath , prefabPath + ".assetbundle");

            Debug.Log("LoadAssetBundle:" + path);

            // On Android the streaming assets folder lies inside the compressed package, where
            // File.Exists cannot see files, so the check runs only on other platforms.
            if (Application.platform != RuntimePlatform.Android)
            {
                if (System.IO.File.Exists(path) == false)
                {
                    Debug.LogFormat("!File.Exists(path)");
                    yield break;
                }
            }

            var acq = AssetBundle.LoadFromFileAsync(path);
            yield return acq;


            if (acq.assetBundle != null)
            {
                Debug.LogFormat("acq.assetBundle != null");

                if (isCommonAsset)
                {
                    m_CommonBundle[prefabPath] = acq.assetBundle;
                }
                else
                {
                    m_ObjectBundle[prefabPath] = acq.assetBundle;
                }
            }
        }

        /// <summary>
        /// Moves a bundle from the object map to the common map, so Clean no longer unloads it. If
        /// the path is already in the common map, that entry is kept and the object entry is just
        /// dropped. Paths that are not in the object map are left alone.
        /// </summary>
        void SwitchCommAssetBundle(string prefabPath, AssetBundle loadedBundle)
        {
            if (m_ObjectBundle.ContainsKey(prefabPath))
            {
                m_ObjectBundle.Remove(prefabPath);
                if (!m_CommonBundle.ContainsKey(prefabPath))
                {
                    m_CommonBundle[prefabPath] = loadedBundle;
                }
            }
        }

        /// <summary>
        /// Returns at once on a null bundle or an empty name, with no callback. For common assets
        /// the bundle is moved to the common map before loading, and the loaded asset is cached by
        /// fileName.
        /// </summary>
        IEnumerator LoadAssetObject(AssetBundle loadedBundle, string prefabPath, string fileName, LoadFinishedProcessor _customParams)
        {
            if (loadedBundle == null || string.IsNullOrEmpty(fileName))
                yield break;

            if (_customParams != null && _customParams.isCommonAsset)
            {
                SwitchCommAssetBundle(prefabPath, loadedBundle);
            }
            AssetBundleRequest assetbundleRequest = loadedBundle.LoadAssetAsync(fileName);
            yield return assetbundleRequest;

            if (_customParams != null)
            {
                _customParams._obj = assetbundleRequest.asset;
                if (_customParams.isCommonAsset)
                {
                    // The first asset loaded under a name stays in the cache; later ones still
                    // reach the callback but are not stored.
                    if (!m_CommonAsset.ContainsKey(fileName))
                    {
                        m_CommonAsset.Add(fileName, assetbundleRequest.asset);
                    }
                }

                _customParams.OnLoadAssetFinished(assetbundleRequest.asset);
            }
        }

        /// <summary>
        /// Caches every GameObject in the bundle under its object name, counting as one load in
        /// progress while it runs.
        /// </summary>
        public IEnumerator LoadAssetAllObject(AssetBundle loadedBundle)
        {
            if (loadedBundle == null)
                yield break;

            ms_loadStatus++;

            AssetBundleRequest assetbundleRequest = loadedBundle.LoadAllAssetsAsync<GameObject>();
            yield return assetbundleRequest;

            for (int assetIndex = 0; assetIndex < assetbundleRequest.allAssets.Length; assetIndex++)
            {
                // Dictionary.Add throws on a key that is already present, so every name must be
                // new to m_CommonAsset, including names cached by the Get* methods. If it throws,
                // the decrement below does not run.
                m_CommonAsset.Add(assetbundleRequest.allAssets[assetIndex].name, assetbundleRequest.allAssets[assetIndex]);
            }

            ms_loadStatus--;
        }


        /// <summary>
        /// Three paths: a bundle that is already loaded is used directly; a bundle another
        /// coroutine holds the lock for is waited on; otherwise this coroutine loads the file
        /// itself under the lock. Only the third path changes ms_loadStatus.
        /// </summary>
        public IEnumerator LoadAsset(string prefabPath,string fileName, LoadFinishedProcessor _customParams)
        {
            if (string.IsNullOrEmpty(prefabPath))
                yield break;

            AssetBundle loadedBundle ;
            loadedBundle = GetLoadedBundle(prefabPath);
            // The bundle is already in memory, so no lock or counter is needed, only the asset
            // load.
            if (loadedBundle != null)
            {
                yield return StartCoroutine(LoadAssetObject(loadedBundle, prefabPath, fileName, _customParams));
                yield break;
            }

            if (!_resource_lock_.try_lock(prefabPath))
            {
                // Another coroutine is loading this bundle. Wait for it, then reuse whatever it
                // cached. If that load failed, the bundle is null and this request fails too.
                yield return StartCoroutine(_resource_lock_.try_lock_croutine(prefabPath));
                loadedBundle = GetLoadedBundle(prefabPath);
                if (loadedBundle == null && _customParams != null)
                {
                    _customParams.OnLoadAssetFinishedFailed(null);
                }
                yield return StartCoroutine(LoadAssetObject(loadedBundle, prefabPath, fileName, _customParams));
                _resource_lock_.unlock(prefabPath);
                yield break;
            }
           
            // Only the coroutine that holds the lock counts as a load in progress; the waiting
            // coroutines do not add to the count.
            ms_loadStatus++;


            // A request with an empty fileName loads no asset, so its bundle is filed as common
            // and survives Clean.
            bool isCommon = (_customParams != null && _customParams.isCommonAsset) || string.IsNullOrEmpty(fileName);

            yield return StartCoroutine(LoadAssetBundle(prefabPath, isCommon));

            loadedBundle = GetLoadedBundle(prefabPath);
            if (loadedBundle == null)
            {
                Debug.Log("Error Resource has problem:" + prefabPath);
                if (_customParams != null)
                {
                    _customParams.OnLoadAssetFinishedFailed(null);
                }

                // Every exit after the increment decrements the counter and releases the lock,
                // which keeps the count balanced and lets waiting coroutines continue.
                ms_loadStatus--;
                _resource_lock_.unlock(prefabPath);
                yield break;
            }
            Debug.Log("Loaded file:" + prefabPath);

            yield return StartCoroutine(LoadAssetObject(loadedBundle, prefabPath, fileName, _customParams));
            ms_loadStatus--;
            _resource_lock_.unlock(prefabPath);
        }


        /// <summary>
        /// Forces IsLoadFinish to true. Loads still running will decrement the counter later, so it
        /// can go negative.
        /// </summary>
        public void ResetLoadStates()
        {
            ms_loadStatus = 0;
        }

        /// <summary>
        /// Android only, because it goes through the Java UnityPlayer class. It builds the app's
        /// internal "files" folder from the package name reported by the current activity.
        /// </summary>
        public static void DeleteDll()
        {
            string packageName;
            using (var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    packageName = currentActivity.Call<string>("getPackageName");
                }
            }

            string DataPath = "/data/data/" + packageName + "/files";
            string full_path = DataPath + "/Csharp_Update.dll";
            // File.Delete raises no error when the file does not exist, but it throws if the
            // folder is missing or access is denied.
            System.IO.File.Delete(full_path);
        }

        /// <summary>
        /// Lookup table for crc32, built once on first use; have_table is set to 1 once the table
        /// is built.
        /// </summary>
        uint POLYNOMIAL = 0xEDB88320;
        uint[] table = new uint[256];
        int have_table = 0;

        /// <summary>
        /// For each byte value it runs eight steps of a right-shifting CRC: shift right by one bit
        /// and XOR in POLYNOMIAL whenever the dropped low bit was 1.
        /// </summary>
        void make_table()
        {
            have_table = 1;

            for (uint i = 0; i < 256; i++)
            {
                table[i] = i;
                for (uint j = 0; j < 8; j++)
                    table[i] = (table[i] >> 1) ^ ((table[i] & 1) != 0 ? POLYNOMIAL : 0);
            }
        }

        /// <summary>
        /// Table-driven CRC over the first len bytes of buff. len must not exceed buff.Length.
        /// Passing a previous result as crc continues the checksum across several buffers, and 0
        /// starts a new one.
        /// </summary>
        uint crc32(uint crc, byte[] buff, int len)
        {
            if (have_table == 0)
                make_table();

            // The value is inverted on entry and on exit, so chained calls undo each other's final
            // inversion.
            crc = ~crc;
            for (int i = 0; i < len; ++i)
            {
                crc = (crc >> 8) ^ table[(crc ^ buff[i]) & 0xff];
            }

            return ~crc;
        }

        public delegate void LoadCallBack(LoadSceneContext sceneContext);

        public void LoadScene(string sceneName, LoadCallBack beginCallBack, LoadCallBack finishedCallBack)
        {
            StartCoroutine(LoadSceneItem(sceneName, beginCallBack, finishedCallBack));
        }

        /// <summary>
        /// Runs beginCallBack, loads the scene bundle from the SceneDir folder under streaming
        /// assets, and polls its progress once per frame until it is done, then runs
        /// finishedCallBack. Both callbacks receive the same context object.
        /// </summary>
        public IEnumerator LoadSceneItem(string sceneName, LoadCallBack beginCallBack, LoadCallBack finishedCallBack)
        {
            LoadSceneContext sceneContext = new LoadSceneContext();

            if (null != beginCallBack)
            {
                // The begin callback runs before acrRequest is assigned, so it cannot use the
                // request yet.
                beginCallBack(sceneContext);
            }

            var path = System.IO.Path.Combine(Application.streamingAssetsPath , ResourcePath.SceneDir + sceneName + ".assetbundle");
            sceneContext.acrRequest = AssetBundle.LoadFromFileAsync(path);

            // The exact comparison with 0.9f below is the only place that sets this back to true.
            sceneContext.acrRequest.allowSceneActivation = false;

            while (!sceneContext.acrRequest.isDone)
            {
                Debug.Log("LoadSceneItem..."+ sceneContext.acrRequest.progress*100);
                // Held back, the request stops at 0.9 and is never done until activation is allowed.
                if (sceneContext.acrRequest.progress == 0.9f)
                {
                    sceneContext.acrRequest.allowSceneActivation = true;
                }
                yield return null;
            }

            Debug.Log("LoadSceneItem..."+ sceneContext.acrRequest.progress*100);
            if (null != finishedCallBack)
            {
                finishedCallBack(sceneContext);
            }
        }

        /// <summary>
        /// When the "Shader/shader" bundle is loaded, only that bundle is searched, and the result
        /// is null if it has no asset with this name or the asset is not a Shader. Shader.Find is
        /// used only when the bundle is absent.
        /// </summary>
        public Shader GetShader(string name)
        {
            Shader shader = null;
            if (IsHasAssetbundle("Shader/shader"))
            {
                shader = GetLoadedObjectBundle("Shader/shader", name) as Shader;
            }
            else
            {
                shader = Shader.Find(name);
            }

            return shader;
        }

        public Object GetGui(string name)
        {
            return Resources.Load(ResourcePath.GuiDir + name, typeof(GameObject));
        }

        /// <summary>
        /// The cache lookup uses the bare name, so a model reached through GetScence, GetSfx or
        /// GetAsset under the same name is returned here as well.
        /// </summary>
        public Object GetModel(string name)
        {
            Object obj = null;

            string path = ResourcePath.ModelDir + name;


            if (m_CommonAsset.TryGetValue(name, out obj))
            {
                return obj;
            }

            obj = Resources.Load(path);

            if (obj == null)
            {
                Debug.LogError("not find model " + name);
                return null;
            }

            // The layer is set on the loaded prefab asset itself, so every instance made from it
            // later inherits that layer.
            UnityHelper.SetGameObjectLayer(obj as GameObject, RoomManager.ModelLayer);

            m_CommonAsset.Add(name, obj);

            return obj;
        }

        /// <summary>
        /// The name is lowercased and used both as the bundle file name under NpcDir and as the
        /// asset name inside it, for example "Goblin" opens "goblin.assetbundle" and loads the
        /// asset "goblin".
        /// </summary>
        public Object GetAsset(string sname, string type, bool bMusic = false)
        {
            string name = sname.ToLower();
            var path = System.IO.Path.Combine(Application.streamingAssetsPath , ResourcePath.NpcDir + name + ".assetbundle");

            Debug.Log("LoadAssetBundle:" + path);

            Object obj = null;
            // On a cache hit the bundle is not opened at all; only the path is built and logged.
            if (m_CommonAsset.TryGetValue(name, out obj))
            {
                return obj;
            }

            // Synchronous load. The bundle is not put into either bundle map, so Clean and
            // UnLoadObjectBundle never unload it.
            var bundle = AssetBundle.LoadFromFile(path);
            if (bundle == null)
            {
                return null;
            }
            
            // bMusic chooses between loading an AudioClip and loading a GameObject, and only
            // GameObjects get the model layer. Either result is cached under the lowercased name.
            if (bMusic == false)
            {
                var go = bundle.LoadAsset<GameObject>(name);
                UnityHelper.SetGameObjectLayer(go, RoomManager.ModelLayer);
                m_CommonAsset.Add(name, go);
                return go;
            }
            else
            {
                var clip = bundle.LoadAsset<AudioClip>(name);

                m_CommonAsset.Add(name, clip);
                return clip;
            }
        }

        /// <summary>
        /// Same lookup, load and cache steps as GetModel, but it loads from GameScenceDir.
        /// </summary>
        public Object GetScence(string name)
        {
            Object obj = null;
            string path = ResourcePath.GameScenceDir + name;


            if (m_CommonAsset.TryGetValue(name, out obj))
            {
                return obj;
            }

            obj = Resources.Load(path);

            if (obj == null)
            {
                Debug.LogError("not find model " + name);
                return null;
            }

            UnityHelper.SetGameObjectLayer(obj as GameObject, RoomManager.ModelLayer);

            m_CommonAsset.Add(name, obj);

            return obj;
        }

        /// <summary>
        /// Same lookup, load and cache steps as GetModel, but it loads from SfxDir.
        /// </summary>
        public Object GetSfx( string name)
        {
            Object obj = null;
            string path = ResourcePath.SfxDir + name;


            if (m_CommonAsset.TryGetValue(name, out obj))
            {
                return obj;
            }

            obj = Resources.Load(path);

            if (obj == null)
            {
                Debug.LogError("not find model " + name);
                return null;
            }

            UnityHelper.SetGameObjectLayer(obj as GameObject, RoomManager.ModelLayer);

            m_CommonAsset.Add(name, obj);

            return obj;
        }

        /// <summary>
        /// Uses the "csv" bundle under CSVDir when it is loaded, otherwise Resources under CSVDir.
        /// Neither result is cached.
        /// </summary>
        public Object GetCsv(string name)
        {
            string path = ResourcePath.CSVDir + "csv";
            Object obj = null;
            if (ResourceManager.Instance.IsHasAssetbundle(path))
            {
                obj = Instance.GetLoadedObjectBundle(path, name);
            }
            else
            {
                obj = Resources.Load(ResourcePath.CSVDir + name);
            }

            return obj;
        }

        public Object GetBuiltIn(string name, System.Type systemTypeInstance)
        {
            return Resources.Load("BuiltIn/" + name, systemTypeInstance);
        }

        /// <summary>
        /// The atlas is loaded from Resources on the first GetIcon call and kept afterwards. A
        /// "SpriteAtlas" asset must exist in Resources, otherwise GetSprite is called on null.
        /// </summary>
        SpriteAtlas m_spriteAtlas = null;
        public Sprite GetIcon(string name, SpriteAtlas atlas = null)
        {
            if (m_spriteAtlas == null)
            {
                m_spriteAtlas = Resources.Load<SpriteAtlas>("SpriteAtlas");
            }

            var sprite = m_spriteAtlas.GetSprite(name);

            // A missing sprite is logged and returned as null.
            if (sprite == null)
            {
                Debug.LogError("can't find icon " + name);
            }

            return sprite;
        }
    }
}
