/*
 * Declares asynchronous opening of a folder given by its path.
 */
namespace PrilaTo.Core.Razor.Services;

public interface IFolderOpenerService
{
    Task OpenFolderAsync(string path);
}
