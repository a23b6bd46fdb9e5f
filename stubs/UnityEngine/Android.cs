// Stand-in for UnityEngine's AndroidJavaClass and AndroidJavaObject (the engine can't run here): the phone's side is printed and answered.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_name;

        internal AndroidJavaObject(string name) { m_name = name; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType) == typeof(AndroidJavaObject)) return (FieldType)(object)new AndroidJavaObject(m_name + "." + fieldName);
            return default(FieldType);
        }

        /// <summary>
        /// SendCount prints "[analytics] event json"; PlayAd prints "[ad] PlayAd args" and, for an ad
        /// (second argument "0"), as the phone would once the ad is watched, calls SeeAdCallBack on
        /// the object "AppGame" next frame.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            string text = string.Join(" ", args ?? new object[0]);
            if (methodName == "SendCount")
            {
                Host.Log.WriteLine("[analytics] " + text);
            }
            else if (methodName == "PlayAd")
            {
                Host.Log.WriteLine("[ad] PlayAd " + text);
                if (args.Length > 1 && "0".Equals(args[1])) Runtime.OnNextFrame(() =>
                {
                    foreach (Component c in GameObject.Find("AppGame").components.ToArray())
                        if (!c.destroyed) Runtime.Send(c, "SeeAdCallBack");
                });
            }
            else Host.Log.WriteLine("[android] " + methodName + " " + text);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            if (methodName == "getPackageName" && typeof(ReturnType) == typeof(string)) return (ReturnType)(object)m_name.Substring(0, m_name.LastIndexOf('.', m_name.LastIndexOf('.') - 1));
            Call(methodName, args);
            return default(ReturnType);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
