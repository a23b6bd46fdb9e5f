/*
 * Runs one room's feeding trough: its tier in ShiCaoAttr, its unlock state and its pigs' eating
 * cycle. Init or Load sets the tier index and resolves attr; Save writes the same fields in the
 * same order that Load reads them. BeginUplv and BeginUplvAd charge the unlock price, the ad path
 * at 80%, and record when unlocking began. Each UpdateEx call, when the room has food, runs
 * CheckEat, which calls an idle pig over, starts pigs eating near the trough and sends them away
 * after a set time. m_inNum counts pigs eating, and m_bCall marks that one summoned pig is still
 * walking over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace ELSANO
{
    public class CSiChao : MonoBehaviour
    {
        /// <summary>
        /// Key into ShiCaoAttr.mTemplateList, raised by Uplv and capped at 5.
        /// </summary>
        public int m_attrId;
        public bool m_bLock;
        public bool m_beginUnLock = false;
        public DateTime m_unlockBeginTime;
        public ShiCaoAttr attr;
        GameObject  m_gb;
        public Room m_room;
        /// <summary>
        /// Pigs eating now: raised when a pig starts eating, lowered when it is sent away; at most
        /// 2 may eat at once.
        /// </summary>
        public int m_inNum = 0;
        /// <summary>
        /// Set while a summoned pig (m_callPig) is walking here, so that no second pig is called.
        /// </summary>
        bool m_bCall = false;
        public Pig m_callPig = null;
        
        public const float Range = 2f;
        /// <summary>
        /// Seconds a pig must wait after m_lastEatTime before it may start eating again.
        /// </summary>
        private int intervalTime = 120;
        /// <summary>
        /// Seconds an eating pig stays before CheckEat sends it off.
        /// </summary>
        private int inTime = 30;

        public TimeShow m_updateTime;
        public Button m_btnAddFood;


        /// <summary>
        /// Capacity grows by 5 per tier: id 1 gives 15, id 3 gives 15 + 2*5 = 25.
        /// </summary>
        public int GetMaxNum()
        {
            return 15 + (attr.id - 1) * 5;
        }

        public void Init(int attrId,bool block,Room room)
        {
            m_bLock = block;
            m_attrId = attrId;
            attr = ShiCaoAttr.mTemplateList[attrId];
            m_beginUnLock = false;
            m_unlockBeginTime = DateTime.Now;
            m_room = room;
        }

        /// <summary>
        /// Reads fields in the order Save writes them; m_room is not set here, so the caller must
        /// supply it before UpdateEx runs.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            m_attrId = reader.ReadInt32();
            m_bLock = reader.ReadBoolean();
            m_unlockBeginTime = DateTime.FromFileTime(reader.ReadInt64());
            m_beginUnLock = reader.ReadBoolean();
            attr = ShiCaoAttr.mTemplateList[m_attrId];
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(m_attrId);
            writer.Write(m_bLock);
            writer.Write(m_unlockBeginTime.ToFileTime());
            writer.Write(m_beginUnLock);
        }

        /// <summary>
        /// Takes the price from attr, resolving attr first if Load or Init has not done so. With
        /// bAd the price is cut to 80% and truncated, so 999 becomes 799. Returns false and sets
        /// tip when money is short.
        /// </summary>
        public bool CanUnLv(ref string tip ,bool bAd = false)
        {
            if (attr == null)
            {
                attr = ShiCaoAttr.mTemplateList[m_attrId];
            }

            int money = attr.needMoney;
            if (bAd)
            {
                money = (int) (money*0.8);
            }
            
            if (RoomManager.Instance.Money < money)
            {
                tip = String.Format("需要金币{0}", attr.needMoney);
                return false;
            }
            return true;
        }

        public void BeginUplv(Room room)
        {
            string tipStr = "";
            // The full price is checked and then deducted; the start time comes from AppGame's
            // clock, not from DateTime.Now.
            if (CanUnLv(ref tipStr))
            {
                m_unlockBeginTime = AppGame.Instance.GetCurrentTime();
                m_beginUnLock = true;
                RoomManager.Instance.ModifyMoney(-attr.needMoney,true,true);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(tipStr, false);
            }
        }
        
        public void BeginUplvAd(Room room)
        {
            string tipStr = "";
            // Money is checked at the discounted price before the ad is shown; the deduction and
            // the unlock start run only in the ad callback.
            if (CanUnLv(ref tipStr,true))
            {
                AppGame.Instance.SeeAdd((() =>
                {
                        m_unlockBeginTime = AppGame.Instance.GetCurrentTime();
                            m_beginUnLock = true;
                            RoomManager.Instance.ModifyMoney(-(int)(attr.needMoney*0.8f),true,true);
                }),11,"食槽");
               
            
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(tipStr,false);
            }
        }
        
        

        /// <summary>
        /// Moves to the next tier; at tier 5 the id goes to 6 and is pulled back to 5, so the top
        /// tier stays.
        /// </summary>
        public void Uplv()
        {
            m_attrId++;
            if (m_attrId > 5)
            {
                m_attrId = 5;
            }
            attr  = ShiCaoAttr.mTemplateList[m_attrId];
        }

        public void UpdateEx()
        {
            try
            {
                // With no food in the room, no pig is called over or started eating.
                if (!m_room.HaveFood())
                {
                    return;
                }
            
                CheckEat();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Rejects an item larger than one slot's capacity. When every slot is taken (attr.num
        /// foods present), the item only fits if it matches a food already there and the sum stays
        /// within capacity: at tier 1, 10 held plus 5 added gives 15 and is accepted, while 10 plus
        /// 6 is refused. When any slot is free it is accepted.
        /// </summary>
        public bool CanAddFood(BagItem item)
        {
            if (item._num > GetMaxNum())
            {
                return false;
            }
            
            List<UIItemData> foodInShiCao = m_room.GetNowFood();
            if (attr.num == foodInShiCao.Count)
            {
                for (int i = 0; i < foodInShiCao.Count; i++)
                {
                    FoodEx food = foodInShiCao[i] as FoodEx;
                    if (item._id == food.foodId && item._num + food.num <= GetMaxNum())
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }


            return false;
        }


        /// <summary>
        /// Accepts anything into an empty trough or when the chosen index is past the list.
        /// Otherwise only the food at the index chosen in RoomView may be added, and a message
        /// names that food.
        /// </summary>
        public bool CanAddFood1(BagItem item)
        {
            List<UIItemData> foodInShiCao = m_room.GetNowFood();
            if (foodInShiCao.Count == 0)
            {
                return true;
            }
            
            // Before RoomView is first opened, the choice it starts with.
            int choose = RoomView.Instance == null ? 0 : RoomView.Instance.m_choose;
            if (choose >= foodInShiCao.Count)
            {
                return true;
            }
            
            FoodEx chosenFood = foodInShiCao[choose] as FoodEx;
            if (chosenFood.foodId == item._id)
            {
                return true;
            }
            
            
            HintUILayer.Instance.PopMsgBox(String.Format("当前食槽只能添加{0}", Food.mTemplateList[chosenFood.foodId].name), false);



            return false;
        }

        private void CheckEat()
        {
            try
            {
                if (m_room == null || m_room.gb_shiChao == null)
                {
                    return;
                }

                // The summon ends once the called pig stops walking or is gone, which lets a new
                // pig be called.
                if (m_bCall)
                {
                    if (m_callPig != null)
                    {
                        if (m_callPig.m_modelState != Pig.ModelState.Walk)
                        {
                            m_bCall = false;
                        }
                    }
                    else
                    {
                        m_bCall = false;
                    }
                }
            
            
                // Pigs are scanned in list order. The first one that is not healthy ends the scan,
                // and so does the first one found eating, so pigs after either of those wait for a
                // later call.
                for (int i = 0; i < m_room.m_lstPig.Count; i++)
                {
                    Pig pig = m_room.m_lstPig[i];
                    if (pig.m_state != Pig.State.Health)
                    {
                        break;
                    }
                    if (pig.m_modelState == Pig.ModelState.Eat)
                    {
                        if ((AppGame.Instance.GetCurrentTime() - pig.m_lastEatTime).TotalSeconds > inTime )
                        {
                            // Time is up: free a place at the trough and send the pig off without
                            // a target.
                            m_inNum--;
                            if (m_inNum == 0)
                            {
                                m_bCall = false;
                            }
                            
                            pig.Walk(Vector3.zero,false);


                        }
                        break;
                    }
                
                    // Distance is compared squared, so Range 2 means within about 1.41 units of
                    // the trough model. Position comes from m_gameobject, so ShowModel(true) must
                    // have run or the exception is caught and logged.
                    if ((m_gameobject.transform.position - pig.transform.position).sqrMagnitude < Range  && m_inNum <2)
                    {
                        if (AppGame.Instance.GetCurrentTime() > pig.m_lastEatTime.AddSeconds(intervalTime))
                        {
                            m_inNum++;
                            pig.Eat();
                        }
                    }

                    else if (m_inNum == 0 && !m_bCall && AppGame.Instance.GetCurrentTime() > pig.m_lastEatTime.AddSeconds(20) &&
                             pig.m_modelState == Pig.ModelState.Idle)
                    {
                        pig.Walk(m_room.gb_shiChao.transform.position,true);
                        m_bCall = true;
                        m_callPig = pig;
                    }
                }
                
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                
            }
        }

        private GameObject m_gameobject;

        /// <summary>
        /// Always removes the old model first, so ShowModel(false) just clears it. With true it
        /// instantiates attr.model from NpcDir, makes sure it has a BoxCollider and parents it at
        /// this object's origin.
        /// </summary>
        public void ShowModel(bool bShow)
        {
            if (m_gameobject != null)
            {
                GameObject.Destroy(m_gameobject);
                m_gameobject = null;
            }
            if (bShow && m_gameobject == null)
            {
                Object asset = ResourceManager.Instance.GetAsset(attr.model,ResourcePath.NpcDir);
                m_gameobject = Instantiate(asset as GameObject, Vector3.zero, Quaternion.identity);
                if (m_gameobject.GetComponent<BoxCollider>() == null)
                {
                    m_gameobject.AddComponent<BoxCollider>();
                }
                
                m_gameobject.transform.parent = transform;
                m_gameobject.transform.localPosition = Vector3.zero;
                m_gameobject.name = "ShiCao";
                
                UnityHelper.ChangeErrorShader(m_gameobject);
            }
        }

        //添加猪食
        public void OnClickAddFood(GameObject go)
        {
            AudioManager.Instance.PlaySound("button");


            // A room below level 1 cannot take food; otherwise its info is shown and the trough
            // form opens.
            if (m_room.m_roomLv < 1)
            {
                HintUILayer.Instance.PopMsgBox("请先解锁或建造猪窝！");
                return;
            }
            RoomManager.Instance.ShowRoomInfo(m_room.m_id);
            MainUILayer.Instance.PushForm("ShiCaoView");
        }
    }
}
