/*
 * Wraps System.IO directory calls so that failures are swallowed and turned into neutral results:
 * false from Exists, an empty array from GetFiles and null from Create. MakeWriteableDir builds on
 * these wrappers. It creates a missing folder with an access list granting Administrators full
 * control and IIS_WPG modify rights, or adds the IIS_WPG rule to a folder that already exists.
 * MessLog uses Exists and Create to make its log folder.
 */
using System.Security.AccessControl;

namespace NorleRio
{
    public static class myDirectory
    {
        public static bool Exists(string DirectoryName)
        {
            bool dirExists = false;
            try
            {
                dirExists = System.IO.Directory.Exists(DirectoryName);
            }
            catch { }
            return dirExists;
        }

        /// <summary>
        /// Directory.Delete without the recursive flag fails on a folder that still has entries,
        /// and that error is swallowed here.
        /// </summary>
        public static void Delete(string DirectoryName)
        {
            try
            {
                System.IO.Directory.Delete(DirectoryName);
            }
            catch { }
        }

        public static string[] GetFiles(string path)
        {
            string[] fns = new string[0];
            try
            {
                fns = System.IO.Directory.GetFiles(path);
            }
            catch { }
            return fns;
        }

        public static string[] GetFiles(string path, string searchPattern)
        {
            string[] fns = new string[0];
            try
            {
                fns = System.IO.Directory.GetFiles(path, searchPattern);
            }
            catch { }
            return fns;
        }

        /// <summary>
        /// CreateDirectory also builds any missing parent folders and succeeds on a folder that
        /// already exists; a null result means the call failed.
        /// </summary>
        public static System.IO.DirectoryInfo Create(string DirectoryName)
        {
            System.IO.DirectoryInfo di = null;
            try
            {
                di = System.IO.Directory.CreateDirectory(DirectoryName);
            }
            catch { }
            return di;
        }

        public static System.IO.DirectoryInfo Create(string DirectoryName, DirectorySecurity di)
        {
            System.IO.DirectoryInfo dinfo = null;
            try
            {
                dinfo = System.IO.Directory.CreateDirectory(DirectoryName, di);
            }
            catch { }
            return dinfo;
        }

        // legacy method Names
        public static System.IO.DirectoryInfo CreateDirectory(string DirectoryName, DirectorySecurity di)
        {
            return Create(DirectoryName, di);
        }
        public static System.IO.DirectoryInfo CreateDirectory(string DirectoryName)
        {
            return Create(DirectoryName);
        }

        /// <summary>
        /// Adds an Allow Modify rule for IIS_WPG that inherits to subfolders and files. If the rule
        /// cannot be added, ds is returned as it came in.
        /// </summary>
        private static DirectorySecurity addASPNet(DirectorySecurity ds)
        {
            FileSystemRights fsr = FileSystemRights.Modify;

            try
            {
                ds.AddAccessRule(new FileSystemAccessRule("IIS_WPG", fsr,
                                                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                                    PropagationFlags.None, AccessControlType.Allow));
            }
            catch { }

            return ds;
        }

        /// <summary>
        /// Reads the folder's current access list, merges in the rule and writes it back. Only the
        /// write is guarded, so an exception from the read reaches the caller.
        /// </summary>
        public static void addASPNet(string DirectoryName)
        {
            DirectorySecurity ds;

            ds = System.IO.Directory.GetAccessControl(DirectoryName);
            ds = addASPNet(ds);
            try
            {
                System.IO.Directory.SetAccessControl(DirectoryName, ds);
            }
            catch { }
        }

        /// <summary>
        /// Returns null when creation or the permission update throws. The exception from the
        /// unguarded read in addASPNet is caught here.
        /// </summary>
        public static System.IO.DirectoryInfo MakeWriteableDir(string DirectoryName)
        {
            System.IO.DirectoryInfo di = null;

            try
            {
                if (!Exists(DirectoryName))
                {
                    // A new folder starts from an empty security object, so only the two rules
                    // added here are set explicitly.
                    DirectorySecurity ds = new DirectorySecurity();

                    try
                    {
                        ds.AddAccessRule(new FileSystemAccessRule("Administrators", FileSystemRights.FullControl,
                                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                PropagationFlags.None, AccessControlType.Allow));
                    }
                    catch { }
                    di = CreateDirectory(DirectoryName, addASPNet(ds));
                }
                else
                {
                    /* directory exists, but may need new permissions */
                    addASPNet(DirectoryName);
                    // Built directly rather than through Create, because the folder already
                    // exists.
                    di = new System.IO.DirectoryInfo(DirectoryName);
                }
            }
            catch { }
            return di;
        }

    }
}
