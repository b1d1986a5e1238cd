/*
 * Wraps file and folder storage: reading text by path, saving and loading text by file name,
 * existence checks, deletes that return a boolean, folder creation and path joining.
 */
namespace Miberio
{
    public interface IFileOperations
    {
        string FileAsText(string path);
        void SaveText(string filename, string text);
        string LoadText(string filename);

        bool Exists(string filename);

        bool Delete(string filename);

        bool FolderExists(string foldername);

        bool DeleteFolder(string foldername);

        void CreateFolder(string foldername);

        string PathCombine(string path1, string path2);
    }
}
