namespace CSVHelper
{
    /// <summary>
    /// Holds the row callback type of the data tables. Each table registers its CreateFromCsvRow
    /// in AppGame.m_dic_csv, and AppGame.InitCSV feeds it the rows of Resources/DB/db.
    /// </summary>
    public class CsvLoader
    {
        public delegate void CsvCreateFunc(string[] row);
    }
}
