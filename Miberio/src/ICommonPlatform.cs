using System.Collections.Generic;
using System.Threading.Tasks;
using static Miberio.CommonApp;
using NGraphics;

namespace Miberio
{
    /// <summary>
    /// Platform side behind IMiberio; the bool test argument sits on each send and call method.
    /// </summary>
    public interface ICommonPlatform
    {
        SelviTro.IBluetoothManager getBluetoothManager();
        SelviTro.IThread getThreadService();
        IPlatform getGraphicsPlatform();
        SelviTro.ILogger getLogger();
        bool hasCamera();
        bool hasPhotoLibrary();
        Task<IMediaFile> getCameraImage();
        Task<IMediaFile> getGalleryImage();
        byte[] ResizeImage(byte[] image, float width, float height);
        /// <summary>
        /// Returns a bool, where IMiberio.sendBugReport returns nothing. A null info only checks that
        /// a mail application exists; with an info the mail is started, carrying its details.
        /// </summary>
        bool sendBugReport(string app_name, BugReportInfo info);
        bool sendSupportContact(string app_name, bool test);
        bool sendSupportTel(bool test);
        bool call112(bool test);
        bool sendTelephoneCall(string telNumber, bool test);
        bool sendEmail(string emAddress, string emSubject, string emBody, bool test);
        bool isWifiConnected();
        DataModel getDataModel();
        Synchroniser getSynchroniser();
        string getVersionString();
        string getPlatformString();
        string getAppName();
        /// <summary>
        /// The returned array holds the coordinates of the current position.
        /// </summary>
        double[] getCurrentLocation();
        SelviTro.IBuddyBand2 getBuddyBand2();
        SelviTro.IBuddyBand2 getPuffClicker(int slot);

        /// <summary>
        /// Maps each requested SKU to its subscription item.
        /// </summary>
        Dictionary<string, Miberio.Subscription.SubscriptionItem> GetProductSkuData(List<string> sku_list);
        void PurchaseProduct(string sku);

        void CheckNewerSubscription();

        /// <summary>
        /// Silent asks without any prompt shown to the user.
        /// </summary>
        Task<CameraPermState> RequestCameraPermission(bool silent);

        IPhoneStepCounter getPhoneStepCounter();
        string getPlatformDescriptionString();
        void HideKeyboard();
        Task<bool> CheckFingerprintSupported();
        bool ScanFingerprint(Activ8FingerprintView scanner, string appName);
    }
}
