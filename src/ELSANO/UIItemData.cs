/*
 * Empty serializable base type for the data that each grid slot shows.
 */
using System;
using UnityEngine;

namespace ELSANO
{
    [Serializable]
    public class UIItemData
    {
        public UIItemData()
        {
        }
    }
}
