/*
 * Holds placed props from the daoju table. Each row gives a map instance id, a resource name, a
 * position and a rotation as two triples of floats, then a type, count, reward id and time.
 * CreateFromCsvRow keys each row by id in mTemplateList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;
[System.Serializable]
public class Daoju : ELSANO.UIItemData {
    public int id;
    public int mapInstanceId;
    public string resouce;
    public Vector3 pos;
    public Vector3 rot;
    public int type;
    public int num;
    public int rewardId;
    public float time;
    public static Dictionary<int, Daoju> mTemplateList = new Dictionary<int, Daoju>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        Daoju obj = new Daoju( );

        int index = 0;

        int.TryParse( array[index++], out obj.id );
        int.TryParse( array[index++], out obj.mapInstanceId );
        obj.resouce = array[index++];
        // The same x, y and z locals are reused for position and then rotation. The rotation reads
        // always overwrite them, so no position value leaks into rot.
        float x;
        float y;
        float z;
        // float.TryParse follows the current culture, so a decimal separator the culture does not
        // use fails and yields 0. A row needs thirteen cells.
        float.TryParse( array[index++], out x );
        float.TryParse( array[index++], out y );
        float.TryParse( array[index++], out z );
        obj.pos = new Vector3( x,y,z );
        float.TryParse( array[index++], out x );
        float.TryParse( array[index++], out y );
        float.TryParse( array[index++], out z );
        obj.rot = new Vector3( x, y, z );
        int.TryParse( array[index++], out obj.type );
        int.TryParse( array[index++], out obj.num );
        int.TryParse( array[index++], out obj.rewardId );
        float.TryParse( array[index++], out obj.time );

        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "daoju";
    }
}
