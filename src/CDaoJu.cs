/*
 * A scene component that stores an item's id, count, reward id, map instance id, type and time;
 * when another collider enters its trigger it only logs the time and that object's name.
 */
using UnityEngine;

public class CDaoJu:MonoBehaviour
{
    [SerializeField]
    public enum DaoJuType
    {
        addspeed,
        reduceSpeed,
        jinBi,
        pigImage,
        BianDa,
        BianXiao,
        DamageXiangZhi,
        zhiDongBuTi,
        FanXian,
        chuanShongDian,
        stopGuid,
        TongGuan
    }
    public int m_id;
    public int num = 1;
    public int rewardId = 1;
    public int MapInstanceId;
    public DaoJuType m_type;
    public int time = -1;
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(Time.time + ":进入该触发器的对象是：" + other.gameObject.name);
    }
}
