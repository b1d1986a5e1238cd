/*
 * A picked image, offered as a Forms ImageSource, as a Base64 string, or written to a file.
 */
namespace Miberio
{
    using Forms = Xamarin.Forms;
    public interface IMediaFile
    {
        Forms.ImageSource getImage();
        string getBase64();
        void WriteToFile(string pathname);
    }
}
