/*
 * Thin implementation of IFileService over System.IO and Process. Most methods pass straight
 * through and let exceptions propagate, while IsInUse and OpenFile turn failures into booleans.
 */
#region

using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;

#endregion

namespace MiroRel.Util
{
    [ExcludeFromCodeCoverage]
    public class FileService : IFileService
    {
        public char DirectorySeparator { get; private set; } = Path.DirectorySeparatorChar;

        public bool Exists(string d)
        {
            return File.Exists(d);
        }

        public bool DirectoryExists(string d)
        {
            return Directory.Exists(d);
        }

        public bool CreateDirectory(string d)
        {
            if (Directory.CreateDirectory(d) != null)
            {
                return true;
            }

            return false;
        }

        public bool CreateFile(string d)
        {
            // Creates the file, or truncates an existing one to zero length.
            File.WriteAllText(d, "");
            return true;
        }

        public bool WriteAll(string path, string contents)
        {
            File.WriteAllText(path, contents);
            return true;
        }

        public string ReadAll(string path)
        {
            return File.ReadAllText(path);
        }

        public void Delete(string path)
        {
            File.Delete(path);
        }

        public Stream Open(string path)
        {
            // FileShare.None makes the open fail while any other handle is open, and IsInUse
            // relies on that.
            return File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        }

        public bool IsInUse(string file)
        {
            try
            {
                using (Open(file))
                {
                }
            }
            catch (IOException e) when (!(e is FileNotFoundException || e is DirectoryNotFoundException))
            {
                // Any IOException other than a missing file or folder is treated as a lock. A
                // missing file counts as not in use, and non-IO exceptions such as access denial
                // propagate.
                return true;
            }

            return false;
        }

        public string GetVersionYear()
        {
            // Takes the text before the first space of the assembly's informational version, and
            // throws if that attribute is absent.
            return ((AssemblyInformationalVersionAttribute[]) Assembly.GetExecutingAssembly()
                .GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false))[0].InformationalVersion
                .ToString().Split(' ')[0];
        }

        public bool OpenFile(string path)
        {
            try
            {
                // Any failure to start a process for the path yields false instead of throwing.
                System.Diagnostics.Process.Start(path);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
