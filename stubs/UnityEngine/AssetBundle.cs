// Stand-in for UnityEngine's AssetBundle and its async requests (the engine can't run here): every bundle is blank and gives blank placeholder assets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        internal static void ClearCache() { s_assets.Clear(); }

        /// <summary>Never null: a real bundle file can't be had, so a blank bundle stands in.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            AssetBundle b = new AssetBundle();
            b.name = Path.GetFileNameWithoutExtension(path);
            return b;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            r.assetBundle = LoadFromFile(path);
            r.m_done = true;
            r.m_progress = 1f;
            return r;
        }

        /// <summary>A blank placeholder asset named as asked (cached per name and type).</summary>
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(GameObject)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        Object LoadAsset(string name, Type type)
        {
            string key = type.FullName + "|" + name;
            Object o;
            if (!s_assets.TryGetValue(key, out o) || o == null)
            {
                o = Resources.Blank(type, name);
                s_assets[key] = o;
            }
            return o;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.asset = LoadAsset(name);
            r.allAssets = new Object[] { r.asset };
            r.m_done = true;
            r.m_progress = 1f;
            return r;
        }

        /// <summary>A blank bundle holds nothing: allAssets is empty.</summary>
        public AssetBundleRequest LoadAllAssetsAsync<T>()
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.allAssets = new Object[0];
            r.m_done = true;
            r.m_progress = 1f;
            return r;
        }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; }
    }
}
