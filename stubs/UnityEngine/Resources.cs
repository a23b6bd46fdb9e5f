// Stand-in for UnityEngine's Resources, TextAsset and ResourceRequest (the engine can't run here): reads prefab and text files, makes blank placeholders.
/*
 Resources.Load(path) reads Host.ResourcesPath/<path>.*:
   <path>.json      a prefab: the shared asset GameObject (cached per path; the game may change it)
   any other file   a TextAsset (.text is the file's text), e.g. DB/db.txt
   nothing there    a blank placeholder of the asked type (GameObject named after the last path
                    part, or a blank Sprite/AudioClip/SpriteAtlas...), cached like an asset; null
                    when the asked type is TextAsset.

 Prefab file (JSON, comments and trailing commas allowed). A node:
   {
     "name": "LoginView",        // default: the last part of the path (root) or "GameObject"
     "active": true,             // default true
     "tag": "Untagged", "layer": 0,
     "pos": [x, y, z], "rot": [x, y, z] (euler degrees), "scale": [x, y, z]   (local)
     "rect": true,               // the Transform is a RectTransform
     "components": [
       { "type": "LoginView", "enabled": true, "fields": { "m_title": "#Title", "m_count": 3 } },
       { "type": "RectTransform", "fields": { "sizeDelta": [200, 80] } }   // sets the node's own transform
     ],
     "children": [ nodes ]
   }
 "type" is a simple class name (game types, global or ELSANO, and UnityEngine types) or a full name.
 "enabled": false disables a Behaviour. Field (or settable property) values:
   numbers, strings, true/false; enums by name or number; arrays for arrays and List<T>;
   structs as an array of values in field declaration order (Vector3 [x,y,z], Color [r,g,b,a])
   or an object of field/property names (Bounds {"center": [x,y,z], "size": [x,y,z]});
   references as strings: "#a/b" = the object at path a/b under the prefab root ("#" = the root);
   for a Component-typed field the component of that type on it, for Transform its transform;
   "@path" = another asset through Resources.Load(path, fieldType) (e.g. an item-slot prefab).
 Every public or [SerializeField] field (not [HideInInspector]) of a UnityEngine.Object type that
 the file leaves unset gets a blank placeholder: a child GameObject named after the field carrying
 the field's type (engine types only; its own unset fields are filled the same way, to a depth of
 3), or a blank Sprite/AudioClip/... for non-component types. Fields of the game's own component
 types stay null unless set. Unset strings become "", unset arrays and lists empty, unset
 [Serializable] class fields a new instance (as Unity's serializer does).
*/
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_text = "";

        public TextAsset() { }
        public TextAsset(string text) { m_text = text; }

        public string text { get { return m_text; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        internal static void ClearCache() { s_cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = Load(path, typeof(GameObject)) as GameObject;
                return (object)g == null ? null : g.GetComponent(type);
            }

            string full = Path.Combine(Host.ResourcesPath, path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            string json = null, other = null;
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir))   // names match case-insensitively, as in Unity; exact case first
                {
                    string n = Path.GetFileNameWithoutExtension(f);
                    if (!string.Equals(n, file, StringComparison.OrdinalIgnoreCase)) continue;
                    bool exact = n == file;
                    if (f.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) { if (json == null || exact) json = f; }
                    else if (other == null || exact) other = f;
                }

            string key;
            Object cached;
            if (json != null && (type == typeof(Object) || type == typeof(GameObject)))
            {
                key = "GameObject|" + path;
                if (s_cache.TryGetValue(key, out cached) && cached != null) return cached;
                return LoadPrefab(json, path, key);
            }
            if ((other ?? json) != null && (type == typeof(Object) || type == typeof(TextAsset)))
            {
                key = "TextAsset|" + path;
                if (s_cache.TryGetValue(key, out cached) && cached != null) return cached;
                TextAsset t = new TextAsset(File.ReadAllText(other ?? json));
                t.name = file;
                s_cache[key] = t;
                return t;
            }
            if (type == typeof(TextAsset)) return null;
            // Where Unity returns null for a path with no asset, every type but TextAsset gets a
            // blank placeholder here. The placeholder is cached by type name and path, so the same
            // path and type give the same object each time. When no type is asked for, the
            // placeholder is a GameObject.
            if (type == typeof(Object)) type = typeof(GameObject);
            key = type.FullName + "|" + path;
            if (s_cache.TryGetValue(key, out cached) && cached != null) return cached;
            Object blank = Blank(type, file);
            s_cache[key] = blank;
            return blank;
        }

        /// <summary>
        /// Nothing is freed and the Load cache is kept, so cached assets stay shared. The returned
        /// operation is already done, while Unity unloads unreferenced assets over time.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.m_done = true;
            op.m_progress = 1f;
            return op;
        }

        // ---------------------------------------------------------------- placeholders

        /// <summary>Types a blank placeholder may carry: the stand-in's own and UnityEngine/DOTween-named ones.</summary>
        internal static bool IsEngineType(Type t)
        {
            string ns = t.Namespace ?? "";
            return t.Assembly == typeof(Object).Assembly || ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns.StartsWith("DG.");
        }

        /// <summary>A blank asset of the type, named as asked; null when the type can't be blank.</summary>
        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject g = new GameObject(name, true, false);
                g.placeholder = true;
                return g;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || !IsEngineType(type) || typeof(Transform).IsAssignableFrom(type)) return null;
                GameObject g = new GameObject(name, true, false);
                g.placeholder = true;
                return Runtime.AddComponent(g, type, false);
            }
            if (type.IsAbstract) return null;
            try
            {
                Object o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            catch (MissingMethodException) { return null; }
        }

        static void FillBlanks(Component c, int depth)
        {
            foreach (FieldInfo f in Runtime.SerializedFields(c.GetType()))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                if (f.IsDefined(typeof(HideInInspector), true) || f.GetValue(c) != null) continue;
                Type ft = f.FieldType;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (typeof(Object).IsAssignableFrom(ft)) v = depth <= 3 ? BlankField(c, f.Name, ft, depth) : null;
                else if (ft.IsClass) v = Activator.CreateInstance(ft, true);   // a [Serializable] class
                if (v != null) f.SetValue(c, v);
            }
        }

        static Object BlankField(Component owner, string name, Type ft, int depth)
        {
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                bool isTransform = typeof(Transform).IsAssignableFrom(ft);
                if (ft != typeof(GameObject) && !isTransform && (ft.IsAbstract || !IsEngineType(ft)
                    || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))) return null;
                Transform parent = owner.transform;
                bool rect = parent is RectTransform || ft == typeof(RectTransform) || ft.Namespace == "UnityEngine.UI";
                GameObject g = new GameObject(name, true, rect);
                g.placeholder = true;
                g.fieldBlank = true;
                g.m_transform.m_parent = parent;
                parent.children.Add(g.m_transform);
                if (ft == typeof(GameObject)) return g;
                if (isTransform) return ft.IsInstanceOfType(g.m_transform) ? g.m_transform : null;
                Component c = Runtime.AddComponent(g, ft, false);
                FillBlanks(c, depth + 1);
                return c;
            }
            if (ft == typeof(Object)) return null;
            return Blank(ft, name);
        }

        // ---------------------------------------------------------------- prefab files

        static GameObject LoadPrefab(string file, string path, string key)
        {
            JsonDocumentOptions options = new JsonDocumentOptions();
            options.CommentHandling = JsonCommentHandling.Skip;
            options.AllowTrailingCommas = true;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
            {
                List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
                List<Component> made = new List<Component>();
                GameObject root = BuildNode(doc.RootElement, null, Path.GetFileName(path), path, fields, made);
                s_cache[key] = root;
                foreach (KeyValuePair<Component, JsonElement> p in fields) ApplyFields(p.Key, p.Value, root, path);
                foreach (Component c in made) FillBlanks(c, 1);
                return root;
            }
        }

        static GameObject BuildNode(JsonElement n, Transform parent, string defaultName, string path,
            List<KeyValuePair<Component, JsonElement>> fields, List<Component> made)
        {
            JsonElement v, comps;
            bool hasComps = n.TryGetProperty("components", out comps);
            bool rect = n.TryGetProperty("rect", out v) && v.GetBoolean();
            if (hasComps)
                foreach (JsonElement c in comps.EnumerateArray())
                    if (c.TryGetProperty("type", out v) && v.GetString() == "RectTransform") rect = true;

            GameObject go = new GameObject(n.TryGetProperty("name", out v) ? v.GetString() : defaultName, true, rect);
            if ((object)parent != null)
            {
                go.m_transform.m_parent = parent;
                parent.children.Add(go.m_transform);
            }
            if (n.TryGetProperty("active", out v)) go.m_active = v.GetBoolean();
            if (n.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (n.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (n.TryGetProperty("pos", out v)) go.m_transform.localPosition = (Vector3)Convert(v, typeof(Vector3), go, path);
            if (n.TryGetProperty("rot", out v)) go.m_transform.localRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), go, path));
            if (n.TryGetProperty("scale", out v)) go.m_transform.localScale = (Vector3)Convert(v, typeof(Vector3), go, path);

            if (hasComps)
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.TryGetProperty("type", out v) ? v.GetString() : "";
                    Type t = FindType(typeName);
                    if (t == null)
                    {
                        Debug.LogError("prefab " + path + ": unknown component type " + typeName);
                        continue;
                    }
                    Component comp;
                    if (typeof(Transform).IsAssignableFrom(t)) comp = go.m_transform;
                    else
                    {
                        comp = Runtime.AddComponent(go, t, false);
                        made.Add(comp);
                    }
                    if (c.TryGetProperty("enabled", out v) && comp is Behaviour) ((Behaviour)comp).m_enabled = v.GetBoolean();
                    if (c.TryGetProperty("fields", out v)) fields.Add(new KeyValuePair<Component, JsonElement>(comp, v));
                }

            if (n.TryGetProperty("children", out v))
                foreach (JsonElement child in v.EnumerateArray()) BuildNode(child, go.m_transform, "GameObject", path, fields, made);
            return go;
        }

        static Type FindType(string name)
        {
            Type t;
            if (s_types.TryGetValue(name, out t)) return t;
            for (int attempt = 0; attempt < 2 && t == null; attempt++)
            {
                if (attempt == 1)
                {
                    try { Assembly.Load(new AssemblyName("Game")); }
                    catch (Exception) { }
                }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type x in types)
                        if (x != null && (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x))
                        {
                            t = x;
                            if (a != typeof(Object).Assembly) break;   // the game's type wins a name clash
                        }
                    if (t != null && t.Assembly != typeof(Object).Assembly) break;
                }
            }
            if (t != null) s_types[name] = t;
            return t;
        }

        static void ApplyFields(Component comp, JsonElement fields, GameObject root, string path)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                try
                {
                    if (!SetMember(comp, p.Name, p.Value, root, path))
                        Debug.LogError("prefab " + path + ": " + comp.GetType().Name + " has no field " + p.Name);
                }
                catch (Exception e)
                {
                    Debug.LogError("prefab " + path + ": " + comp.GetType().Name + "." + p.Name + ": " + e.Message);
                }
            }
        }

        /// <summary>Sets a field (any access, base classes too) or a settable property by name.</summary>
        static bool SetMember(object target, string name, JsonElement value, GameObject root, string path)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, all);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, root, path));
                    return true;
                }
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, root, path));
                    return true;
                }
            }
            return false;
        }

        static object Convert(JsonElement e, Type t, GameObject root, string path)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.String:
                    string s = e.GetString();
                    if (typeof(Object).IsAssignableFrom(t)) return Reference(s, t, root, path);
                    if (t == typeof(string)) return s;
                    if (t.IsEnum) return Enum.Parse(t, s, true);
                    return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
                    if (t == typeof(string)) return e.GetRawText();
                    return System.Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return e.GetBoolean();
                case JsonValueKind.Array:
                    if (t.IsArray)
                    {
                        Type et = t.GetElementType();
                        Array a = Array.CreateInstance(et, e.GetArrayLength());
                        int i = 0;
                        foreach (JsonElement x in e.EnumerateArray()) a.SetValue(Convert(x, et, root, path), i++);
                        return a;
                    }
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        Type et = t.GetGenericArguments()[0];
                        IList list = (IList)Activator.CreateInstance(t);
                        foreach (JsonElement x in e.EnumerateArray()) list.Add(Convert(x, et, root, path));
                        return list;
                    }
                    {
                        // a struct (or class) from its fields in declaration order
                        object o = Activator.CreateInstance(t, true);
                        List<FieldInfo> fs = new List<FieldInfo>(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
                        fs.Sort((a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                        int i = 0;
                        foreach (JsonElement x in e.EnumerateArray())
                        {
                            fs[i].SetValue(o, Convert(x, fs[i].FieldType, root, path));
                            i++;
                        }
                        return o;
                    }
                case JsonValueKind.Object:
                    {
                        object o = Activator.CreateInstance(t, true);
                        foreach (JsonProperty p in e.EnumerateObject())
                            if (!SetMember(o, p.Name, p.Value, root, path))
                                Debug.LogError("prefab " + path + ": " + t.Name + " has no field " + p.Name);
                        return o;
                    }
            }
            throw new FormatException("can't read " + e.GetRawText() + " as " + t.Name);
        }

        static Object Reference(string s, Type t, GameObject root, string path)
        {
            if (s.StartsWith("@")) return Load(s.Substring(1), t);
            if (!s.StartsWith("#")) throw new FormatException("a reference starts with # (in this prefab) or @ (another asset): " + s);
            string p = s.Substring(1);
            Transform tr = p.Length == 0 ? root.m_transform : root.m_transform.Find(p);
            if ((object)tr == null) throw new FormatException("no object at " + s);
            if (t.IsAssignableFrom(typeof(GameObject))) return tr.m_gameObject;
            if (typeof(Component).IsAssignableFrom(t)) return tr.m_gameObject.GetComponent(t);
            throw new FormatException(s + " can't be a " + t.Name);
        }
    }
}
