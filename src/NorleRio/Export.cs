using System;
using System.Data;

namespace NorleRio
{
    public static class Export
    {
        public static string ExportCSV(DataTable data, string aPath)
        {            
            // GetTempFileName creates an empty file in the temp folder just to obtain a unique
            // name; only that name is reused here, and the file is deleted.
            string name = System.IO.Path.GetTempFileName();
            myFile.Delete(name);
            if (!aPath.EndsWith("\\")) aPath += "\\";
            string fileName = System.IO.Path.GetFileNameWithoutExtension(name) + ".csv";

            try
            {
                // A second backslash is added to the path, which was already given a trailing one;
                // Windows treats the doubled separator as one.
                if (myFile.Exists(aPath + @"\" + fileName))
                {
                    myFile.Delete(aPath + @"\" + fileName);
                }
                #region Export Grid to CSV
                System.IO.FileStream fs = new System.IO.FileStream(aPath + @"\" + fileName, System.IO.FileMode.OpenOrCreate);
                try
                {
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);
                    try
                    {
                        // First we will write the headers.
                        string stOutput = string.Empty;

                        // Values are joined with commas; one holding a comma, quote or line break
                        // is quoted.
                        for (int i = 0; i < data.Columns.Count; i++)
                        {
                            if (i > 0) stOutput += ",";
                            stOutput += CsvField(data.Columns[i].ColumnName);
                        }
                        sw.WriteLine(stOutput);

                        // Now write all the rows.
                        foreach (DataRow dr in data.Rows)
                        {
                            stOutput = string.Empty;
                            for (int i = 0; i < data.Columns.Count; i++)
                            {
                                if (i > 0) stOutput += ",";
                                stOutput += CsvField(dr[i].ToString());
                            }
                            sw.WriteLine(stOutput);
                        }
                    }
                    finally
                    {
                        sw.Close();
                    }
                }
                finally
                {
                    fs.Close();
                }
                #endregion
            }
            catch
            {
                fileName = null;
            }
            // Only the file name is returned, not the full path; null when no file was written.
            return fileName;
        }

        private static string CsvField(string value)
        {
            if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
            {
                value = "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }
    }
}
