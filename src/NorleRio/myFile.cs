/*
 * Wraps System.IO file calls so that exceptions do not escape; failures come back as false, null
 * or an unchanged path instead. Move and BackUp share one numbering scheme that appends _1, _2 and
 * so on to the base name until a free name is found. MessLog relies on Exists and Delete to clear
 * old log files.
 */
using System.Text;

namespace NorleRio
{
    public static class myFile
    {
        /// <summary>
        /// False means the write failed.
        /// </summary>
        public static bool WriteAllText(string file, string data, Encoding enc)
        {
            bool rc = true;
            try
            {
                System.IO.File.WriteAllText(file, data, enc);
            }
            catch
            {
                rc = false;
            }
            return rc;
        }

        public static bool Exists(string Filename)
        {
            return Exists(Filename, false);
        }

        public static bool Exists(string Filename, bool showMsg)
        {
            bool exists = false;
            try
            {
                // File.Exists returns false for invalid paths, and the catch turns any other
                // exception into false as well.
                exists = System.IO.File.Exists(Filename);
            }
            catch { }
            return exists;
        }

        public static void Delete(string Filename)
        {
            Delete(Filename, false);
        }

        public static void Delete(string Filename, bool showMsg)
        {
            try
            {
                // File.Delete does not treat a missing file as an error. Other failures are
                // swallowed, so callers cannot tell whether the file is gone.
                System.IO.File.Delete(Filename);
            }
            catch { }
        }

        public static void Move(string fFilename, string tFilename)
        {
            Move(fFilename, tFilename, false, false);
        }

        public static string Move(string fFilename, string tFilename, bool mkUnique)
        {
            return Move(fFilename, tFilename, mkUnique, false);
        }

        /// <summary>
        /// With mkUnique, a taken a.txt becomes a_1.txt, then a_2.txt; null means the move failed.
        /// </summary>
        public static string Move(string fFilename, string tFilename, bool mkUnique, bool overwrite)
        {
            if (mkUnique)
            {
                int i = 1;
                // The base name is read once from the requested target, so each new suffix
                // replaces the last instead of stacking.
                string fn = System.IO.Path.GetFileNameWithoutExtension(tFilename);

                while (myFile.Exists(tFilename))
                {
                    tFilename = System.IO.Path.GetDirectoryName(tFilename) + "\\" + fn + "_" + i++ + System.IO.Path.GetExtension(tFilename);
                }
            }
            try
            {
                // With mkUnique the loop has already chosen a free name, so overwrite only matters
                // when mkUnique is false.
                if (overwrite && System.IO.File.Exists(tFilename))
                {
                    System.IO.File.Delete(tFilename);
                }
                System.IO.File.Move(fFilename, tFilename);
            }
            catch
            {
                tFilename = null;
            }
            // Returns the path actually used, which may differ from the requested one.
            return tFilename;
        }

        public static bool Copy(string src, string dest)
        {
            bool rc = true;
            try
            {
                // The true flag lets the copy replace an existing dest.
                System.IO.File.Copy(src, dest, true);
            }
            catch
            {
                rc = false;
            }
            return rc;
        }

        /// <summary>
        /// Copies the file to the first free numbered name beside it and returns that name. For
        /// report.txt with report_1.txt already present, the copy becomes report_2.txt. A source
        /// that does not exist is returned unchanged and nothing is copied.
        /// </summary>
        public static string BackUp(string fFilename)
        {
            string f;

            f = fFilename;
            try
            {
                if (Exists(f))
                {
                    int i = 1;
                    string fn = System.IO.Path.GetFileNameWithoutExtension(f);

                    while (Exists(f))
                    {
                        f = System.IO.Path.GetDirectoryName(f) + "\\" + fn + "_" + i++ + System.IO.Path.GetExtension(f);
                    }
                    System.IO.File.Copy(fFilename, f);
                }
            }
            catch { }
            return f;
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose of it; null means the file could
        /// not be created.
        /// </summary>
        public static System.IO.FileStream Create(string Filename)
        {
            System.IO.FileStream fs = null;
            try
            {
                fs = System.IO.File.Create(Filename);
            }
            catch { }
            return fs;
        }
    }
}
