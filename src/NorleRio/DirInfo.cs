/*
 * Pairs a folder name with its path; ToString returns the name.
 */
namespace NorleRio
{
    public class DirInfo
    {
        public string FileName;
        public string Path;

        public override string ToString()
        {
            return FileName;
        }
    }
}
