using System;
using System.Data;
using System.Windows.Forms;

namespace NorleRio
{
    public static class Export
    {
        public static string ExportCSV(DataTable data, string aPath)
        {            
            // GetTempFileName creates an empty file in the temp folder just to obtain a unique
            // name, and only that name is reused here.
            string name = System.IO.Path.GetTempFileName();
            if (!aPath.EndsWith("\\")) aPath += "\\";
            String filepath = System.IO.Path.GetFileNameWithoutExtension(name) + ".csv";

            try
            {
                // A second backslash is added to the path, which was already given a trailing one;
                // Windows treats the doubled separator as one.
                if (myFile.Exists(aPath + @"\" + filepath))
                {
                    myFile.Delete(aPath + @"\" + filepath);
                }
                #region Export Grid to CSV
                System.IO.FileStream fs = new System.IO.FileStream(aPath + @"\" + filepath, System.IO.FileMode.OpenOrCreate);
                try
                {
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);
                    try
                    {
                        // First we will write the headers.
                        string stOutput = string.Empty;

                        // Values are joined with commas and no quoting, so a comma or line break
                        // inside a value shifts the columns.
                        for (int i = 0; i < data.Columns.Count; i++)
                        {
                            if (i > 0) stOutput += ",";
                            stOutput += data.Columns[i].ColumnName;
                        }
                        sw.WriteLine(stOutput);

                        // Now write all the rows.
                        foreach (DataRow dr in data.Rows)
                        {
                            stOutput = string.Empty;
                            for (int i = 0; i < data.Columns.Count; i++)
                            {
                                if (i > 0) stOutput += ",";
                                stOutput += dr[i];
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
            }
            // Only the file name is returned, not the full path. Any failure is swallowed, so the
            // name comes back even when no file was written.
            return filepath;
        }
    }
}
