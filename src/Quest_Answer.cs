/*
 * Holds quiz questions with a name, a description, two answer texts and rightId, keyed by id.
 * GetContent returns a randomly chosen question.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class Quest_Answer : ELSANO.UIItemData {
    public int id;
    public string name;
    public string des;
    /// <summary>
    /// The array is sized for exactly two answers, and CreateFromCsvRow fills both slots from
    /// consecutive cells.
    /// </summary>
    public string[] answer = new string[2];
    public int rightId;
    public static Dictionary<int, Quest_Answer> mTemplateList = new Dictionary<int, Quest_Answer>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        Quest_Answer obj = new Quest_Answer( );

        int index = 0;

        int.TryParse( array[index++], out obj.id );
        obj.name = array[index++];
        obj.des = array[index++];
        obj.answer[0] = array[index++];
        obj.answer[1] = array[index++];
        int.TryParse( array[index++], out obj.rightId );

        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "quest_answer";
    }
    public static Quest_Answer GetContent() {
        Quest_Answer question;
        int key = UnityEngine.Random.Range(0, Quest_Answer.mTemplateList.Count);
        Quest_Answer.mTemplateList.TryGetValue(key, out question);
        // Draws up to 50 random keys in [0, Count), since the int overload of Random.Range
        // excludes its upper bound. A draw hits only when a question has that id: with ids 1 to
        // 10, key 0 always misses and id 10 is never picked. Returns null if every draw misses or
        // the table is empty.
        for (int i = 0; i < 50; i++) {
            key = UnityEngine.Random.Range( 0, mTemplateList.Count );
            if (mTemplateList.TryGetValue( key, out question)) {
                return question;
            }
        }
        return null;
    }
}
