/*
 * Stateless helpers: hierarchy searches by name or component type, transform reset, squared
 * distance, integer parsing with a 0 fallback, tinting UI graphics, loading icon sprites from
 * per-type resource folders, UI hit tests, get-or-add and remove of components, and mapping world
 * points onto the UI camera. GetIconSprite builds a resource path from the icon type and name, and
 * GetIconSpriteByName loads it; the other helpers are independent of each other.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Android;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.Playables;
using UnityEngine.UI;
using static System.Net.Mime.MediaTypeNames;
using static UnityEngine.GraphicsBuffer;

namespace ELSANO
{
    public static class Tools
    {
        /// <summary>
        /// Returns null when no Transform matches, otherwise the GameObject of the first match
        /// FindChildRecursive returns.
        /// </summary>
        public static GameObject GetGameobjectByName(Transform transform, string name)
        {
            Transform found = Tools.FindChildRecursive(transform, name);
            if (found == null)
            {
                return null;
            }
            return found.gameObject;
        }
        /// <summary>
        /// Checks t itself, then its direct children through Transform.Find, then recurses into
        /// each child in turn, returning the first hit. Transform.Find also accepts a
        /// slash-separated path, so such a name can match below the direct children at that step.
        /// </summary>
        public static Transform FindChildRecursive(Transform t, string name)
        {
            if (t.name == name)
            {
                return t;
            }

            // 然后在当前 Transform 的直接子节点中查找
            Transform childWithName = t.Find(name);
            if (childWithName != null)
            {
                return childWithName;
            }

            // 如果直接子节点中没有找到，则递归遍历所有子节点
            foreach (Transform child in t)
            {
                childWithName = Tools.FindChildRecursive(child, name);
                if (childWithName != null)
                {
                    return childWithName;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first, pre-order: a T on t itself wins, then each child subtree is searched fully
        /// before the next sibling. Returns null when no object in the subtree has a T.
        /// </summary>
        public static T FindChildrecursive<T>(Transform t) where T : MonoBehaviour
        {
            if (t.GetComponent<T>() != null)
            {
                return t.GetComponent<T>();
            }
            T found;
            foreach (Transform child in t)
            {
                found = Tools.FindChildrecursive<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
        //获取数字位数
        public static int GetNumCounter(int num)
        {
            string s = num + "";
            return s.Length;
        }
        //重置GameObject的transform信息.
        public static void InitGameObject(GameObject g)
        {
            g.transform.localPosition = Vector3.zero;
            g.transform.localRotation = Quaternion.identity;
            g.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        /// <summary>
        /// 计算两个位置之间距离的平方
        /// </summary>
        public static float GetObjDistence(Vector3 pos1, Vector3 pos2)
        {
            float Xo = (pos1.x - pos2.x) * (pos1.x - pos2.x);
            float Yo = (pos1.y - pos2.y) * (pos1.y - pos2.y);
            float Zo = (pos1.z - pos2.z) * (pos1.z - pos2.z);
            return Xo + Yo + Zo;
        }
        /// <summary>
        /// Any text int.TryParse rejects, including null, empty or out-of-range text, yields 0,
        /// which cannot be told apart from a real "0".
        /// </summary>
        public static int GetIntFromStr(string _str)
        {
            int value;
            if (int.TryParse(_str, out value))
            {
                return value;
            }
            return 0;
        }
        public static void SetUIColor(GameObject gb, Color c)
        {
            // GetComponentsInChildren includes gb itself but, by default, only active children, so
            // inactive children keep their color.
            Graphic[] graphics = gb.GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                graphics[i].color = c;
            }
            gb.GetComponent<Graphic>().color = c;
        }

        public static Sprite GetIconSprite(IconType iconType, string iconName)
        {
            // Null, empty or "0" names mean no icon and return null before any path is built.
            if (iconName == null || iconName == "" || iconName == "0")
                return null;
            string path = null;
            switch (iconType)
            {
                case IconType.IT_ITEM:
                    path = "Prefab/UISprite/UI_Item/" + iconName;
                    break;

                case IconType.IT_SPELL:
                    path = "Prefab/UISprite/UI_Spell/" + iconName;
                    break;

                case IconType.IT_FIGHT:
                    path = "Prefab/UISprite/UI_Fight/" + iconName;
                    break;

                // IT_XINFA shares the UI_Spell folder with IT_SPELL.
                case IconType.IT_XINFA:
                    path = "Prefab/UISprite/UI_Spell/" + iconName;
                    break;

                case IconType.IT_TAOLU:
                    path = "Prefab/UISprite/UI_Taolu/" + iconName;
                    break;

                case IconType.IT_TALENT:
                    path = "Prefab/UISprite/UI_Talent/" + iconName;
                    break;

                case IconType.IT_QUEST:
                    path = "Prefab/UISprite/UI_Quest/" + iconName;
                    break;

                case IconType.IT_LERAN:
                    path = "Prefab/UISprite/UI_Form_Learn/" + iconName;
                    break;
                case IconType.IT_END:
                    path = "Prefab/UISprite/UI_End/" + iconName;
                    break;
                case IconType.IT_FONT:
                    path = "Prefab/UISprite/UI_Font/" + iconName;
                    break;
                case IconType.IT_MAP:
                    path = "Prefab/UISprite/UI_Map/" + iconName;
                    break;
            }
            return GetIconSpriteByName(path);
        }

        private static Sprite GetIconSpriteByName(string pathName)
        {
            // Icons are stored as prefabs, and the sprite comes from the SpriteRenderer on the
            // loaded prefab's root. A missing prefab gives null.
            GameObject icon = Resources.Load<GameObject>(pathName);
            if (null == icon)
                return null;
            return icon.GetComponent<SpriteRenderer>().sprite;
        }

        public static bool IsPointerOverUIObject(Vector2 screenPosition)
        {
            RaycastHit hit;
            // A physics hit on a collider tagged "none" counts as not over UI, overriding the UI
            // raycast below.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.transform.tag == "none")
                return false;
            PointerEventData eventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);

            eventDataCurrentPosition.position = new Vector2(screenPosition.x, screenPosition.y);
            List<RaycastResult> results = new List<RaycastResult>();

            // Any UI raycast hit at screenPosition, from any raycaster in the current EventSystem,
            // makes the result true.
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

            return results.Count > 0;
        }
        /// <summary>
        /// Returns the existing T when one is present, so calling this twice never adds a second
        /// component.
        /// </summary>
        public static T ExtAddComp<T>(GameObject go) where T : Component
        {
            T behavior = go.GetComponent<T>();
            if (behavior != null)
                return behavior;

            return go.AddComponent<T>();
        }

        public static string Filter(string str)
        {
            return str;
        }
        public static void ExtDestroyComp<T>(GameObject go) where T : Component
        {
            T behavior = go.GetComponent<T>();
            // Object.Destroy takes effect at the end of the frame, so GetComponent may still
            // return the component until then.
            if (null != behavior)
                UnityEngine.Object.Destroy(behavior);
        }
        public static Vector3 WorldToUICameraScreenPos(Vector3 worldPos)
        {
            // The z of screenPos is the depth in front of the main camera, and ScreenToWorldPoint
            // on the UI camera reuses it as depth.
            Vector3 screenPos = Camera.main.GetComponent<Camera>().WorldToScreenPoint(worldPos);
            return AppGame.Instance._UiCamera.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
        }

        public static void SetUIPosWithUnitTop(RectTransform uiRectTrans, int guid, UnitPosType unitPosType, Vector2 offsetPixel)
        {
        }
    }
}
