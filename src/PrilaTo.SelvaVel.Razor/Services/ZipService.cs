/*
 * Extracts every entry of a zip archive below a target folder, creating folders for directory
 * entries and writing files with overwrite. Both public methods run the same loop, and
 * ExtractZipAndTrackFiles also returns the paths of the files it wrote. Before anything is
 * written, each entry's path is checked against the target folder. A refused entry throws, and
 * entries written before it stay on disk.
 */
using System.IO.Compression;
using PrilaTo.Shared.MinesServerCloud.Dtos;

namespace PrilaTo.SelvaVel.Razor.Services;

public class ZipService
{
    public void ExtractZip(ModuleListItemFileDto file, string filePath, string extractPath)
    {
        using var archive = ZipFile.OpenRead(filePath);
        foreach (var entry in archive.Entries)
        {
            // Zip entry names use '/', so they are converted to the platform separator before the
            // path is combined.
            var normalizedEntryName = entry.FullName.Replace('/', Path.DirectorySeparatorChar);
            var destinationPath = Path.Combine(extractPath, normalizedEntryName);
            // Checked before writing, so an escaping entry throws before any of its data reaches
            // disk.
            EnsureInsideExtractPath(extractPath, destinationPath);

            if (IsDirectory(entry.FullName))
            {
                ExtractDirectory(destinationPath);
            }
            else
            {
                ExtractFile(entry, destinationPath, file.GuidModuleVersion);
            }
        }
    }

    // Extracts the archive and tracks the extracted files
    public List<string> ExtractZipAndTrackFiles(ModuleListItemFileDto file, string filePath, string extractPath)
    {
        var extractedFiles = new List<string>();

        using var archive = ZipFile.OpenRead(filePath); // Open the ZIP archive
        foreach (var entry in archive.Entries) // Iterate over each entry
        {
            var normalizedEntryName = entry.FullName.Replace('/', Path.DirectorySeparatorChar);
            var destinationPath = Path.Combine(extractPath, normalizedEntryName);
            EnsureInsideExtractPath(extractPath, destinationPath);

            if (IsDirectory(entry.FullName)) // Handle directories
            {
                ExtractDirectory(destinationPath);
            }
            else // Handle files
            {
                ExtractFile(entry, destinationPath, file.GuidModuleVersion);
                extractedFiles.Add(destinationPath); // Track extracted file
            }
        }

        return extractedFiles; // Return the list of extracted files
    }

    // An entry whose name leads out of the extraction folder is refused, as ZipFile.ExtractToDirectory does.
    private void EnsureInsideExtractPath(string extractPath, string destinationPath)
    {
        // Example: extractPath x and entry "../a.txt" give x/../a.txt, whose relative path
        // "../a.txt" starts with ".." and a separator, so it throws. A rooted entry name makes
        // Path.Combine return that name, and it ends up as a ".." path or, on another drive, a
        // rooted one.
        var relativePath = Path.GetRelativePath(extractPath, destinationPath);
        if (relativePath == ".." || relativePath.StartsWith(".." + Path.DirectorySeparatorChar) || Path.IsPathRooted(relativePath))
        {
            throw new IOException($"Extracting '{destinationPath}' would leave the folder '{extractPath}'.");
        }
    }

    private bool IsDirectory(string entryName)
    {
        // Zip archives mark directory entries with a trailing '/'.
        return entryName.EndsWith("/");
    }

    private void ExtractDirectory(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    private void ExtractFile(ZipArchiveEntry entry, string filePath, Guid guidModuleVersion)
    {
        // The parent folder is created even when the archive holds no directory entry for it,
        // because ExtractToFile does not create folders.
        Directory.CreateDirectory(Path.GetDirectoryName(filePath)!);
        entry.ExtractToFile(filePath, overwrite: true);
    }
}
