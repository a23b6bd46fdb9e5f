/*
 * Holds room unlock requirements: money, unlock time, a number of pigs to sell, parallel lists of
 * pig types and their counts, and two further thresholds. CreateFromCsvRow fills one Roomunlockatt
 * per row and stores it by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class Roomunlockatt : ELSANO.UIItemData {
    public int id;
    public int needMoney;
    public int unlockTime;
    public int needSellPigNum;
    public List<int> needSellPigType = new List<int>( );
    public List<int> needSellPigTypeNum = new List<int>( );
    public int needChengJiu;
    public int needloveNum;
    public static Dictionary<int, Roomunlockatt> mTemplateList = new Dictionary<int, Roomunlockatt>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        Roomunlockatt obj = new Roomunlockatt( );

        int index = 0;

        int.TryParse( array[index++], out obj.id );
        int.TryParse( array[index++], out obj.needMoney );
        int.TryParse( array[index++], out obj.unlockTime );
        int.TryParse( array[index++], out obj.needSellPigNum );
        // The '|' list is read until its first empty or zero part, so "2|4|0|6" yields [2, 4] and
        // an empty cell yields an empty list.
        string[] parts = array[index++].Split( '|' );

        for (int i = 0; i < parts.Length; i++) {
            if ( string.IsNullOrEmpty( parts[i] ) ) {
                break;
            }
            // int.Parse has no catch in this method, so a non-numeric part such as "a" throws out
            // of CreateFromCsvRow and no entry is stored for the row.
            int key = int.Parse( parts[i] );
            if ( key == 0 ) {
                break;
            }
            obj.needSellPigType.Add( key );
        }
        // Counts follow the same stopping rule. They pair by index with needSellPigType, so both
        // cells should list the same number of parts.
        parts = array[index++].Split( '|' );
        for (int i = 0; i < parts.Length; i++) {
            if ( string.IsNullOrEmpty( parts[i] ) ) {
                break;
            }
            int key = int.Parse( parts[i] );
            if ( key == 0 ) {
                break;
            }
            obj.needSellPigTypeNum.Add( key );
        }

        int.TryParse( array[index++], out obj.needChengJiu );
        int.TryParse( array[index++], out obj.needloveNum );

        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "roomunlockatt";
    }
}
