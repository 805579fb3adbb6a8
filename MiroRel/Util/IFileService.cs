using System.IO;

namespace MiroRel.Util
{
    /// <summary>
    /// A wrapper for File operations.
    /// </summary>
    public interface IFileService
    {
        /// <summary>
        /// Determines if a directory exits.
        /// </summary>
        /// <param name="d">The directory portion of the file name.</param>
        /// <returns>returns true if a directory exists, false otherwise.</returns>
        bool DirectoryExists(string d);

        /// <summary>
        /// Determines if a file exists.
        /// </summary>
        /// <param name="d">The name of the file to verify.</param>
        /// <returns>Returns true if a file exits, false otherwise.</returns>
        bool Exists(string d);

        /// <summary>
        /// Creates a directory on the file system with a given file
        /// name.
        /// </summary>
        /// <param name="d">The directory to create.</param>
        /// <returns>Returns true if creation is successfull, false otherwise.</returns>
        bool CreateDirectory(string d);

        /// <summary>
        /// Creates a file on the file system.
        /// </summary>
        /// <param name="d">The file to create.</param>
        /// <returns>Returns true if creation is successfull, false otherwise.</returns>
        bool CreateFile(string d);

        /// <summary>
        /// Writes all text to the file system.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="contents"></param>
        /// <returns></returns>
        bool WriteAll(string path, string contents);

        /// <summary>
        /// Reads all contents from a file.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        string ReadAll(string path);

        /// <summary>
        /// Returns a file stream from a given path.
        /// </summary>
        /// <param name="path">The path to the file to open.</param>
        /// <returns>A file stream representing a file in a file system which has a full path.</returns>
        Stream Open(string path);

        /// <summary>
        /// Fully deletes a file from a file system.
        /// </summary>
        /// <param name="path"></param>
        void Delete(string path);

        /// <summary>
        /// Determines if a file is being used.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        bool IsInUse(string file);

        /// <summary>
        /// Gets the 4-digit version year.
        /// </summary>
        /// <returns></returns>
        string GetVersionYear();

        /// <summary>
        /// Simply opens a file on the filesystem.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        bool OpenFile(string path);
    }
}
