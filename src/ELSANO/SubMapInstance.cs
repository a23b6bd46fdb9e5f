/*
 * Builds one sub-map by instantiating a scene prefab and prepares it for play. Load must run
 * before Init, because Init searches the root that Load creates. Load takes the template by id,
 * gets the prefab through ResourceManager.GetScence and places the instance at x 1000. Init places
 * the player at the "born" marker and gives every item in the map a trigger BoxCollider.
 */
using UnityEngine;

namespace ELSANO
{
    public class SubMapInstance
    {
        public mapinstanceAttr m_attr;
        public GameObject m_scenceRoot;
        public GameObject m_bornPos;
        public GameObject m_EndPoint;


        /// <summary>
        /// Needs m_scenceRoot to contain "born" and "endPoint" children; if either is missing,
        /// SetActive is called on null. Both markers are hidden after they are found.
        /// </summary>
        public void Init(CMove pig)
        {
            m_bornPos = UnityHelper.Find(m_scenceRoot, "born", false);
            m_EndPoint = UnityHelper.Find(m_scenceRoot, "endPoint", false);

            m_bornPos.SetActive(false);
            m_EndPoint.SetActive(false);

            // Only x and z are taken from the marker, so the player starts at height 0. Rotation
            // is copied in local space.
            pig.transform.position = new Vector3(m_bornPos.transform.position.x, 0, m_bornPos.transform.position.z);
            pig.transform.localRotation = m_bornPos.transform.localRotation;

            // GetComponentsInChildren without arguments skips inactive objects, so items that are
            // already hidden get no collider changes.
            CDaoJu[] daojus = m_scenceRoot.GetComponentsInChildren<CDaoJu>();
            for (int i = 0; i < daojus.Length; i++)
            {
                if (daojus[i].m_type == CDaoJu.DaoJuType.stopGuid ||
                    daojus[i].m_type == CDaoJu.DaoJuType.TongGuan)
                {
                    UnityHelper.SetActiveNoParent(daojus[i].gameObject, false);
                }

                // For jinBi items the existing collider is discarded and a new BoxCollider is
                // added. Destroy takes effect only at the end of the frame, so both colliders
                // exist until then.
                BoxCollider collider = daojus[i].GetComponent<BoxCollider>();
                if (daojus[i].m_type == CDaoJu.DaoJuType.jinBi 
                    && collider != null)
                {
                    GameObject.Destroy(collider);
                    collider = null;
                }

                if (collider == null)
                {
                    collider = daojus[i].gameObject.AddComponent<BoxCollider>();
                }

                collider.isTrigger = true;
                //碰撞框的位置高度都改成0
                collider.center = new Vector3(collider.center.x, 0, collider.center.z);
                // jinBi and chuanShongDian keep their width and depth but get a height of 2,
                // pigImage becomes a 0.5 cube, and every other type keeps its size.
                if (daojus[i].m_type == CDaoJu.DaoJuType.jinBi)
                {
                    collider.size = new Vector3(collider.size.x,2, collider.size.z);
                }
                else if (daojus[i].m_type == CDaoJu.DaoJuType.chuanShongDian)
                {
                    collider.size = new Vector3(collider.size.x,2, collider.size.z);
                }
                else if (daojus[i].m_type == CDaoJu.DaoJuType.pigImage)
                {
                    collider.size = new Vector3(0.5f, 0.5f, 0.5f);
                }
            }
        }

        public void Exit()
        {
            if (m_scenceRoot != null)
            {
                GameObject.Destroy(m_scenceRoot);
            }
        }

        /// <summary>
        /// Replaces any previous root. The id must be a key in mapinstanceAttr.mTemplateList.
        /// Because GetScence caches the prefab, loading the same map again reuses it.
        /// </summary>
        public void Load(int id)
        {
            if (m_scenceRoot != null)
            {
                GameObject.Destroy(m_scenceRoot);
            }

            m_attr = mapinstanceAttr.mTemplateList[id];

            GameObject prefab = ResourceManager.Instance.GetScence(m_attr.resource) as GameObject;


            m_scenceRoot = GameObject.Instantiate(
                prefab, Vector3.zero, Quaternion.identity
            );
            m_scenceRoot.transform.parent = AppGame.Instance._ObjectRoot.transform;


            // Set after parenting, so the root ends up at world x 1000 whatever the parent's
            // transform is.
            m_scenceRoot.transform.position = new Vector3(1000, 0, 0);


            m_scenceRoot.name = m_attr.resource;
        }
    }
}
