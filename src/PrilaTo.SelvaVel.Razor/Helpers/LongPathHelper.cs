/*
 * Wraps kernel32 file calls so that files and folders whose paths pass the classic length limit
 * can be read, copied, listed, tested and deleted. Every public method first passes its path
 * through GetLongPath, which adds the \\?\ or \\?\UNC\ prefix, and CombineLongPaths joins child
 * names onto it. Every folder walk follows the same steps: FindFirstFile on "dir\*", a do/while
 * over FindNextFile that skips "." and "..", and FindClose in a finally block. Most native
 * failures become a Win32Exception that carries Marshal.GetLastWin32Error; the exceptions are an
 * ignored error code and a recursive delete that returns quietly when a folder can't be listed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace PrilaTo.SelvaVel.Razor.Helpers
{
    public static class LongPathHelper
    {
        #region API-Imports

        /// <summary>
        /// Managed mirror of the native find-data record that FindFirstFile and FindNextFile fill.
        /// The fields must keep this order and these sizes, because the marshaller maps the
        /// sequential Unicode layout field by field. cFileName holds up to 260 UTF-16 characters
        /// (MAX_PATH), and cAlternateFileName holds the 14-character short name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WIN32_FIND_DATA
        {
            public FileAttributes dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public uint dwReserved0;
            public uint dwReserved1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string cFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            public string cAlternateFileName;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CreateDirectoryW(string lpPathName, IntPtr lpSecurityAttributes);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CopyFileW(string lpExistingFileName, string lpNewFileName, bool bFailIfExists);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeleteFileW(string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool RemoveDirectoryW(string lpPathName);

        /// <summary>
        /// With CharSet.Unicode and no exact spelling, the runtime binds this to FindFirstFileW, so
        /// names come back as UTF-16 and the \\?\ prefix is honoured. On failure it returns
        /// INVALID_HANDLE_VALUE, not zero.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool FindNextFile(IntPtr hFindFile, out WIN32_FIND_DATA lpFindFileData);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FindClose(IntPtr hFindFile);

        /// <summary>
        /// Declared without SetLastError, so a caller only sees a result or INVALID_FILE_ATTRIBUTES
        /// and never the reason for a failure.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern uint GetFileAttributesW(string lpFileName);

        /// <summary>
        /// CharSet.Unicode binds this to CreateFileW as well; the numeric access, share,
        /// disposition and flag arguments are named at the call in ReadAllText.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFile(
            string filename,
            uint access,
            uint share,
            IntPtr securityAttributes,
            uint creationDisposition,
            uint flagsAndAttributes,
            IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ReadFile(
            IntPtr handle,
            [Out] byte[] buffer,
            uint numberOfBytesToRead,
            out uint numberOfBytesRead,
            IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetFileSizeEx(
            IntPtr handle,
            out long size);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// INVALID_HANDLE_VALUE (-1) is the failure result of both CreateFile and FindFirstFile, so
        /// handles are compared against it rather than against IntPtr.Zero.
        /// </summary>
        private static readonly IntPtr _invalidHandleValue = new IntPtr(-1);

        /// <summary>
        /// GetFileAttributesW returns this when a path is missing or can't be queried. Every bit is
        /// set, so it must be excluded before the 0x10 directory bit is tested; otherwise a missing
        /// path would look like a directory.
        /// </summary>
        private const uint INVALID_FILE_ATTRIBUTES = 0xFFFFFFFF;
        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;

        #endregion API-Imports

        /// <summary>
        /// Opens the file for reading while letting other openers only read, sizes a buffer from
        /// GetFileSizeEx, fills it with a single ReadFile call and decodes it as UTF-8. A
        /// zero-length file gives a zero-length buffer, a zero-byte read and an empty string.
        /// </summary>
        public static string ReadAllText(string path)
        {
            IntPtr handle = CreateFile(
                GetLongPath(path),
                0x80000000u, // GENERIC_READ
                1u,          // FILE_SHARE_READ
                IntPtr.Zero,
                3u,          // OPEN_EXISTING
                128u,        // FILE_ATTRIBUTE_NORMAL
                IntPtr.Zero);

            if (handle == _invalidHandleValue)
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to open file for reading.");

            try
            {
                long size;
                // The 64-bit size sets both the array length and the size of the single read
                // request.
                if (!GetFileSizeEx(handle, out size))
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to get file size.");

                byte[] buffer = new byte[size];
                uint bytesRead;

                if (!ReadFile(handle, buffer, (uint)size, out bytesRead, IntPtr.Zero))
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to read file.");

                // Decodes only the bytes actually read, in case the file shrank after its size was
                // taken; a UTF-8 byte order mark is skipped, as a normal text read does.
                var bom = buffer.AsSpan(0, (int)bytesRead).StartsWith(Encoding.UTF8.Preamble) ? Encoding.UTF8.Preamble.Length : 0;
                return Encoding.UTF8.GetString(buffer, bom, (int)bytesRead - bom);
            }
            finally
            {
                // Runs after success or after any throw inside the try, so a handle that opened is
                // released exactly once.
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Erstellt ein neues Verzeichnis.
        /// </summary>
        public static void CreateDirectory(string path)
        {
            // CreateDirectoryW creates only the last path segment. If the parent folder is
            // missing, the call fails with a path-not-found code, and that code is thrown.
            if (!CreateDirectoryW(GetLongPath(path), IntPtr.Zero))
            {
                var errorCode = Marshal.GetLastWin32Error();
                if (errorCode != 183) // Ignoriere den Fall, wenn das Verzeichnis bereits existiert
                    throw new Win32Exception(errorCode, $"Failed to create directory '{path}'.");
            }
        }

        /// <summary>
        /// Kopiert ein Verzeichnis inklusive aller Unterdateien und -verzeichnisse.
        /// </summary>
        public static void DirectoryCopy(string sourcePath, string destPath, bool copySubDirs)
        {
            // The source path is enumerated in its prefixed form, and destination child paths are
            // built from the prefixed destination. Each recursive call repeats the same
            // create-then-enumerate order for its own pair of paths.
            var sourceLongPath = GetLongPath(sourcePath);
            var destLongPath = GetLongPath(destPath);

            // Zielordner erstellen (falls nicht vorhanden)
            CreateDirectory(destPath);

            // Kopiere Dateien
            IntPtr findHandle = FindFirstFile(CombineLongPaths(sourceLongPath, "*"), out var findData);
            // A source folder that is missing or unreadable throws here, after the destination
            // folder has already been created.
            if (findHandle == _invalidHandleValue)
                throw new Win32Exception(Marshal.GetLastWin32Error(), $"Failed to find files in directory '{sourcePath}'.");

            try
            {
                // In a do/while, continue jumps to the while condition, so FindNextFile still
                // advances past "." and "..". The loop ends when FindNextFile returns false.
                do
                {
                    var name = findData.cFileName;
                    if (name == "." || name == "..")
                        continue;

                    // The child source path is built from sourcePath as the caller wrote it.
                    // CopyFile and the recursive call both run it through GetLongPath again, and
                    // GetLongPath returns an already prefixed path unchanged.
                    var sourceFilePath = CombineLongPaths(sourcePath, name);
                    var destFilePath = CombineLongPaths(destLongPath, name);

                    if ((findData.dwFileAttributes & FileAttributes.Directory) != 0)
                    {
                        // With copySubDirs false, subfolders are skipped completely, so only the
                        // top-level files of the source are copied.
                        if (copySubDirs)
                            DirectoryCopy(sourceFilePath, destFilePath, true);
                    }
                    else
                    {
                        CopyFile(sourceFilePath, destFilePath);
                    }
                } while (FindNextFile(findHandle, out findData));
            }
            finally
            {
                // Because FindClose sits in finally, this level's find handle is still released
                // when a nested copy throws.
                FindClose(findHandle);
            }
        }

        /// <summary>
        /// Kopiert eine einzelne Datei.
        /// </summary>
        public static void CopyFile(string sourcePath, string destPath)
        {
            var sourceLongPath = GetLongPath(sourcePath);
            var destLongPath = GetLongPath(destPath);

            // bFailIfExists is false, so an existing destination file is overwritten. A missing
            // destination folder makes the copy fail and throw.
            if (!CopyFileW(sourceLongPath, destLongPath, false))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), $"Failed to copy file from '{sourcePath}' to '{destPath}'.");
            }
        }

        /// <summary>
        /// Überprüft, ob ein Verzeichnis existiert.
        /// </summary>
        public static bool DirectoryExists(string path)
        {
            // Example: a folder returns a value with bit 0x10 set, such as 0x10 or 0x30, so the
            // result is true. A missing path returns 0xFFFFFFFF and is rejected by the first
            // check.
            var attributes = GetFileAttributesW(GetLongPath(path));
            return attributes != INVALID_FILE_ATTRIBUTES && (attributes & FILE_ATTRIBUTE_DIRECTORY) == FILE_ATTRIBUTE_DIRECTORY;
        }

        /// <summary>
        /// Löscht ein Verzeichnis. Wenn recursive true ist, wird das Verzeichnis und alle Unterdateien/-verzeichnisse gelöscht.
        /// </summary>
        public static void DeleteDirectory(string path, bool recursive)
        {
            // Non-recursive mode relies on RemoveDirectoryW, which removes only an empty folder.
            // Recursive mode hands the prefixed path to DeleteDirectoryRecursive, which returns
            // quietly when the folder can't be listed, so a missing folder throws only in
            // non-recursive mode.
            var longPath = GetLongPath(path);

            if (recursive)
            {
                DeleteDirectoryRecursive(longPath);
            }
            else
            {
                if (!RemoveDirectoryW(longPath))
                    throw new Win32Exception(Marshal.GetLastWin32Error(), $"Failed to delete directory '{path}'.");
            }
        }

        /// <summary>
        /// Löscht eine Datei.
        /// </summary>
        public static void DeleteFile(string path)
        {
            // Removes one file; a missing file or a failed delete throws with the path as the
            // caller gave it.
            if (!DeleteFileW(GetLongPath(path)))
                throw new Win32Exception(Marshal.GetLastWin32Error(), $"Failed to delete file '{path}'.");
        }

        /// <summary>
        /// Überprüft, ob eine Datei existiert.
        /// </summary>
        public static bool FileExists(string path)
        {
            // Example: a plain file carrying only the archive attribute returns 0x20, and 0x20 &
            // 0x10 is 0, so the result is true. A folder or a missing path gives false.
            var attributes = GetFileAttributesW(GetLongPath(path));
            return attributes != INVALID_FILE_ATTRIBUTES && (attributes & FILE_ATTRIBUTE_DIRECTORY) == 0;
        }

        /// <summary>
        /// Gibt alle Dateien im angegebenen Verzeichnis zurück (für lange Pfade).
        /// </summary>
        public static List<string> GetFiles(string directoryPath)
        {
            // Lists only the files directly inside the folder, in the order the file system
            // returns them. The returned paths start with directoryPath as the caller wrote it,
            // without its trailing backslashes, and not with the \\?\ form used for the search.
            var files = new List<string>();

            IntPtr findHandle = FindFirstFile(CombineLongPaths(GetLongPath(directoryPath), "*"), out var findData);
            // An unknown or inaccessible folder throws here. An existing empty subfolder still
            // returns its "." and ".." entries, so it keeps a valid handle and yields an empty
            // list.
            if (findHandle == _invalidHandleValue)
                throw new Win32Exception(Marshal.GetLastWin32Error(), $"Failed to get files from directory '{directoryPath}'.");

            try
            {
                do
                {
                    var name = findData.cFileName;
                    if (name == "." || name == "..")
                        continue;

                    // Nur Dateien hinzufügen, keine Verzeichnisse
                    if ((findData.dwFileAttributes & FileAttributes.Directory) == 0)
                    {
                        files.Add(CombineLongPaths(directoryPath, name));
                    }
                } while (FindNextFile(findHandle, out findData));
            }
            finally
            {
                FindClose(findHandle);
            }

            return files;
        }

        /// <summary>
        /// Gibt alle Unterverzeichnisse im angegebenen Verzeichnis zurück (für lange Pfade).
        /// </summary>
        public static List<string> GetDirectories(string directoryPath)
        {
            // Uses the same walk as GetFiles with the directory test inverted. Junctions and
            // folder symbolic links also carry the directory bit, so they are listed too.
            var directories = new List<string>();

            IntPtr findHandle = FindFirstFile(CombineLongPaths(GetLongPath(directoryPath), "*"), out var findData);
            if (findHandle == _invalidHandleValue)
                throw new Win32Exception(Marshal.GetLastWin32Error(), $"Failed to get directories from '{directoryPath}'.");

            try
            {
                do
                {
                    var name = findData.cFileName;
                    if (name == "." || name == "..")
                        continue;

                    // Nur Verzeichnisse hinzufügen, keine Dateien
                    if ((findData.dwFileAttributes & FileAttributes.Directory) != 0)
                    {
                        directories.Add(CombineLongPaths(directoryPath, name));
                    }
                } while (FindNextFile(findHandle, out findData));
            }
            finally
            {
                FindClose(findHandle);
            }

            return directories;
        }

        #region helper methods

        /// <summary>
        /// Turns a path into its extended-length form. For example, "C:\data\logs\" loses its
        /// trailing backslashes and becomes "\\?\C:\data\logs", and "\\server\share\dir" drops its
        /// two leading backslashes and becomes "\\?\UNC\server\share\dir". The Length &gt; 1 guard
        /// keeps a lone "\" from being trimmed to an empty string. Null or empty input throws
        /// ArgumentException.
        /// </summary>
        private static string GetLongPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("Path cannot be null or empty.", nameof(path));

            // Wenn der Pfad bereits mit "\\?\" beginnt, ist er bereits ein langer Pfad.
            if (path.StartsWith(@"\\?\"))
                return path;

            // Entferne alle nachfolgenden Backslashes
            if (path.Length > 1 && path.EndsWith(@"\"))
                path = path.TrimEnd('\\');

            // Wenn der Pfad UNC ist, müssen wir den "UNC"-Prefix hinzufügen
            if (path.StartsWith(@"\\"))
                path = @"\\?\UNC\" + path.Substring(2);
            else
                path = @"\\?\" + path;

            // With this prefix Windows skips its usual path normalization, so relative paths, "."
            // and ".." segments and forward slashes reach the file system as written.
            return path;
        }

        /// <summary>
        /// Joins the two parts with exactly one backslash: "\\?\C:\a\" and "\b" give "\\?\C:\a\b".
        /// Only the seam is touched, so a leading \\?\ prefix and the inner separators stay as they
        /// are. Either part being null or empty throws.
        /// </summary>
        private static string CombineLongPaths(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
                throw new ArgumentException("First path cannot be null or empty.", nameof(path1));
            if (string.IsNullOrEmpty(path2))
                throw new ArgumentException("Second path cannot be null or empty.", nameof(path2));

            // Entferne alle nachfolgenden Backslashes und kombiniere die Pfade
            path1 = path1.TrimEnd('\\');
            path2 = path2.TrimStart('\\');

            return path1 + "\\" + path2;
        }

        /// <summary>
        /// Deletes depth first. Files and folder links inside are removed, real subfolders are
        /// emptied by recursion, and the folder itself is removed once its listing runs out. A
        /// folder that is missing or can't be listed returns without error, so deleting something
        /// that is already gone does nothing.
        /// </summary>
        private static void DeleteDirectoryRecursive(string path)
        {
            IntPtr findHandle = FindFirstFile(CombineLongPaths(path, "*"), out var findData);
            if (findHandle == _invalidHandleValue)
                return;

            try
            {
                do
                {
                    var name = findData.cFileName;
                    if (name == "." || name == "..")
                        continue;

                    var fullPath = CombineLongPaths(path, name);

                    if ((findData.dwFileAttributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) == (FileAttributes.Directory | FileAttributes.ReparsePoint))
                    {
                        // A junction or symbolic link to a folder: only the link goes, never what it
                        // points to.
                        if (!RemoveDirectoryW(fullPath))
                            throw new Win32Exception(Marshal.GetLastWin32Error(), $"Failed to remove link '{fullPath}'.");
                    }
                    else if ((findData.dwFileAttributes & FileAttributes.Directory) != 0)
                    {
                        // Recursion depth grows with folder nesting, and each level holds its own
                        // find handle until its loop finishes.
                        DeleteDirectoryRecursive(fullPath);
                    }
                    else
                    {
                        // A file that can't be deleted stops the whole walk with an exception;
                        // whatever was deleted before it stays deleted.
                        if (!DeleteFileW(fullPath))
                            throw new Win32Exception(Marshal.GetLastWin32Error(), $"Failed to delete file '{fullPath}'.");
                    }
                } while (FindNextFile(findHandle, out findData));

                // Delete the empty directory
                if (!RemoveDirectoryW(path))
                {
                    var errorCode = Marshal.GetLastWin32Error();
                    if (errorCode != 183)
                        throw new Win32Exception(errorCode, $"Failed to remove directory '{path}'.");
                }
            }
            finally
            {
                // Because FindClose sits in finally, each recursion level releases its handle as
                // an exception unwinds through it.
                FindClose(findHandle);
            }
        }
        #endregion
    }
}
