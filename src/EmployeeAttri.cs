/*
 * Holds employee rows with a name, price, description, type, icon and love value, keyed by id in
 * the static mTemplateList. GetTypeName maps a type number to a display label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class EmployeeAttri : ELSANO.UIItemData {
    public int id;
    public string name;
    public int price;
    public string des;
    public int type;
    public string icon;
    public int loveNum;
    public static Dictionary<int, EmployeeAttri> mTemplateList = new Dictionary<int, EmployeeAttri>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        EmployeeAttri obj = new EmployeeAttri( );

        int index = 0;

        // Columns are id, name, price, des, type, icon, loveNum. Unparsable numbers become 0, and
        // a repeated id replaces the earlier row.
        int.TryParse( array[index++], out obj.id );
        obj.name = array[index++];
        int.TryParse( array[index++], out obj.price );
        obj.des = array[index++];
        int.TryParse( array[index++], out obj.type );
        obj.icon = array[index++];
        int.TryParse( array[index++], out obj.loveNum );

        mTemplateList[obj.id] = obj;

    }
    /// <summary>
    /// This uses the type argument, not this object's own type field. Types 1 to 5 map to fixed
    /// Chinese job labels, and any other value returns an empty string. For example, GetTypeName(2)
    /// returns the second label whatever this.type holds.
    /// </summary>
    public string GetTypeName(int type) {
        string typeName = "";
        switch (type) {
            case 1:
            typeName = "销售员";
            break;
            case 2:
            typeName = "维修工";
            break;
            case 3:
            typeName = "饲养员";
            break;
            case 4:
            typeName = "税务助理";
            break;
            case 5:
            typeName = "医生";
            break;

        }
        return typeName;
    }
    public static string GetTableName() {
        return "employee";
    }
}
