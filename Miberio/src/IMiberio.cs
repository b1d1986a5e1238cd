/*
 * Declares the service surface that shared page code calls on every platform: logging, threading,
 * Bluetooth bands and puff clickers, view navigation, alerts, data model and synchroniser access,
 * store purchases, and device actions such as camera, mail, telephone and fingerprint. Many
 * members share names with ICommonPlatform but differ in signature, so one interface cannot stand
 * in for the other.
 */
using static Miberio.Subscription;
using static Miberio.CommonApp;
using NGraphics;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Forms = Xamarin.Forms;

namespace Miberio
{
    public interface IMiberio
    {
        /**
         * The following fields are used accross all platforms to access platform specific services
         * We also share the page level Miberio class, but it should be noted we may have different
         * code for the carers web site and APP so where the UI differs your pages should implement separate methods but share 
         * the common code base.
         */
        SelviTro.ILogger getLogger();

        SelviTro.IThread getThreadService();

        IPlatform getGraphicsPlatform();

        /// <summary>
        /// The busy handler and the firmware checker have no matching getter on ICommonPlatform.
        /// </summary>
        SelviTro.IBusyHandler getBusyHandler();
        SelviTro.IBluetoothManager getBluetoothManager();

        FirmwareManager getFirmwareChecker();

        SelviTro.IBuddyBand2 getBuddyBand2();

        SelviTro.IBuddyBand2 getPuffClicker(int slot);

        bool AllowBodyAnalysisforU16();

        void MakeMetaData();

        /*
        * The following methods handle UI stuff
        */
        void TopLevel(string route);
        string GetLocalRouteOverride(string route);

        void GotoUploadStatus();
        void GotoDisclaimer(Action complete_action);

        /*
        * Platform interface methods
        */
        bool hasCamera();
        bool hasPhotoLibrary();
        Task<IMediaFile> getCameraImage();
        Task<IMediaFile> getGalleryImage();
        byte[] ResizeImage(byte[] image, float width, float height);
        void Log(string msg, params object[] args);
        double cmToPx(double cm);
        /// <summary>
        /// Both overloads return void, whereas ICommonPlatform.sendBugReport returns a bool.
        /// </summary>
        void sendBugReport();
        void sendBugReport(BugReportInfo info);
        /// <summary>
        /// As with any out parameters, an implementation must assign both name and phone before
        /// returning, even when it returns false.
        /// </summary>
        bool canSendBugReport(out string name, out string phone);
        void pushBugReporter();
        string GetInitialRoute();
        string GetHelpRoute();
        Task<bool> RecheckTNC(bool initial_login);
        /// <summary>
        /// These three take no arguments; the ICommonPlatform versions add a bool test flag
        /// (sendSupportContact also takes an app name) and return bool.
        /// </summary>
        void sendSupportContact();
        void sendSupportTel();
        void call112();
        void AsyncReport(Task task);
        bool isWifiConnected();

        string getVersionString();
        void RefreshMenu();
        string getPlatformString();
        string getAppName();

        DataModel getDataModel();
        Synchroniser getSynchroniser();

        void ToggleMenu();
        void CloseMenu();
        /// <summary>
        /// Push and Replace default to Direction.RightToLeft, which Direction also names Forward
        /// and Left; the returned Task lets a caller await one transition before starting the next.
        /// </summary>
        Task Push(Forms.View view, Direction dir = Direction.RightToLeft);
        Task Replace(Forms.View view, Direction dir = Direction.RightToLeft);
        double[] getCurrentLocation();
        Task Pop();
        /*
        * Forms.View specific methods for pushing / poping views
        */
        Forms.View TopView();
        /// <summary>
        /// The Direct variants return void, so there is nothing to await; MakePushDirect takes a
        /// route string instead of a built view.
        /// </summary>
        void MakePushDirect(string route, Direction dir = Direction.RightToLeft);
        void PushDirect(Forms.View view, Direction dir = Direction.RightToLeft);
        void ReplaceDirect(Forms.View view, Direction dir = Direction.RightToLeft);
        void PopDirect();
        Forms.View MakePasswordReset(Action done);

        /*
        * Route-manipulating methods
        */
        Tuple<string, string> BreakRoute(string route, string default_route);

        void ResetAuthNag();
        Task DisplayAlert1(string title, string message, string button);
        /// <summary>
        /// DisplayAlert2 yields a bool from its ok and cancel buttons, while DisplayAlert1 has one
        /// button and returns a plain Task.
        /// </summary>
        Task<bool> DisplayAlert2(string title, string message, string ok, string cancel);
        void ClearMessageBadge();
        bool IsMessageBadged();
        bool HasEditMedicationPermission();
        Guid AppId();
        void OpenExternal(string url);

        Dictionary<string, SubscriptionItem> GetProductSkuData(List<string> sku_list);
        void PurchaseProduct(string sku);

        void CheckNewerSubscription();
        void SetCarerMode(bool carer);
        bool GetCarerMode();
        /// <summary>
        /// These return void and take no test flag, unlike the bool-returning ICommonPlatform
        /// versions.
        /// </summary>
        void sendTelephoneCall(string telNumber);
        void sendEmail(string emAddress, string emSubject, string emBody);

        Task<CameraPermState> RequestCameraPermission(bool silent);

        IPhoneStepCounter getPhoneStepCounter();
        string getPlatformDescriptionString();
        void HideKeyboard();
        Task<bool> CheckFingerprintSupported();
        bool ScanFingerprint(Activ8FingerprintView scanner);
    }
}
