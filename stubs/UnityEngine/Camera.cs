// Stand-in for UnityEngine's Camera and CameraClearFlags (the engine can't run here): settings holder with plain projection maths.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public float depth;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Runtime.cameras)
                    if (!c.destroyed && c.m_enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>Width over height of the screen.</summary>
        public float aspect { get { return Screen.width / (float)Screen.height; } }
        float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        /// <summary>Camera-space offset (x right, y up, z forward) of a screen point at distance z.</summary>
        Vector3 ScreenToLocal(Vector3 p, float z)
        {
            float nx = 2f * p.x / Screen.width - 1f, ny = 2f * p.y / Screen.height - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            return new Vector3(nx * TanHalf * aspect * z, ny * TanHalf * z, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Quaternion rot = transform.rotation;
            Vector3 near = transform.position + rot * ScreenToLocal(position, nearClipPlane);
            Vector3 dir = orthographic ? rot * Vector3.forward : near - transform.position;
            return new Ray(near, dir);
        }

        /// <summary>position.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToLocal(position, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float sx, sy;
            if (orthographic)
            {
                sx = l.x / (orthographicSize * aspect);
                sy = l.y / orthographicSize;
            }
            else
            {
                float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
                sx = l.x / (TanHalf * aspect * z);
                sy = l.y / (TanHalf * z);
            }
            return new Vector3((sx + 1f) / 2f * Screen.width, (sy + 1f) / 2f * Screen.height, l.z);
        }
    }
}
