/*
 * Gets a photo from the camera or the gallery and returns it as an IMediaFile wrapping an Android
 * Bitmap. Each request registers an IntentReceiverTask with MainActivity under a request code,
 * then starts an activity for result and awaits that task. A camera shot is written to a temporary
 * JPEG through a FileProvider URI; a gallery pick arrives as a content URI. The image is read for
 * its EXIF orientation and for its bounds. It is then decoded with subsampling, scaled to 480
 * pixels high and rotated.
 */
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;

using AndroidX.Core.Content;

using Java.IO;

using Miberio;
using Xamarin.Forms;
using Rect = Android.Graphics.Rect;

namespace Miberio.Droid
{
    public class MediaPicker
    {
        /// <summary>
        /// Holds the running camera task only while getCameraImage awaits it.
        /// </summary>
        static Task<IMediaFile> _handler;
        /// <summary>
        /// Holds the receiver of the request being awaited. A new request overwrites it.
        /// </summary>
        static IntentReceiverTask _receiver;
        /// <summary>
        /// Every accessor re-encodes the bitmap as JPEG at quality 100. With a null Image, the
        /// accessors return null or write nothing.
        /// </summary>
        class DroidMedia : IMediaFile
        {
            public Bitmap Image { get; private set; }

            public DroidMedia(Bitmap image)
            {
                Image = image;
            }

            public ImageSource getImage()
            {
                if (Image == null) return null;
                // The JPEG bytes are kept, and the FromStream factory hands back a new stream over
                // them, positioned at zero, each time the image source is read.
                MemoryStream bs = new MemoryStream();
                Image.Compress(Bitmap.CompressFormat.Jpeg, 100, bs);
                byte[] bytes = bs.ToArray();
                return ImageSource.FromStream(() => {
                    return new MemoryStream(bytes);
                });
            }

            /// <summary>
            /// The base64 text encodes the JPEG bytes, not raw pixels.
            /// </summary>
            public string getBase64()
            {
                if (Image == null) return null;
                using (MemoryStream bs = new MemoryStream()) {
                    Image.Compress(Bitmap.CompressFormat.Jpeg, 100, bs);
                    return System.Convert.ToBase64String(bs.ToArray());
                }
            }

            /// <summary>
            /// FileMode.Create replaces any existing file at pathname.
            /// </summary>
            public void WriteToFile(string pathname)
            {
                if (Image == null) return;
                using (FileStream fs = new FileStream(pathname, FileMode.Create)) {
                    Image.Compress(Bitmap.CompressFormat.Jpeg, 100, fs);
                }
            }
        }

        /// <summary>
        /// CreateTempFile makes a new empty file named "diary", then a generated part, then ".jpg",
        /// in the app's external "diary" folder.
        /// </summary>
        private static Java.IO.File createImageFile(MainActivity activity)
        {
            return Java.IO.File.CreateTempFile(
                "diary",
                ".jpg",
                activity.GetExternalFilesDir("diary")
            );
        }

        /// <summary>
        /// Returns null if the bounds pass throws, or if the decode or the height fails. An
        /// unreadable EXIF block only leaves the rotation unset.
        /// </summary>
        private static Bitmap fetchScaledBitmap(MainActivity activity, Java.IO.File file)
        {
            int max_size = 480;
            Matrix matrix = new Matrix();
            ExifLib.JpegInfo ei = null;
            activity.Log("About to scale image");
            try {
                using(FileStream fs = System.IO.File.OpenRead(file.AbsolutePath)) {
                    ei = ExifLib.ExifReader.ReadJpeg(fs);
                }
            } catch {
                ei = null;
            }
            // Only four orientations rotate. TopLeft gives 0, RightTop 90, LeftBottom -90 and
            // BottomRight 180. Any other value, or missing EXIF, leaves the identity matrix.
            if (ei != null && ei.Orientation == ExifLib.ExifOrientation.TopLeft) {
                matrix.PostRotate(0);
            }
            if (ei != null && ei.Orientation == ExifLib.ExifOrientation.RightTop) {
                matrix.PostRotate(90);
            }
            if (ei != null && ei.Orientation == ExifLib.ExifOrientation.LeftBottom) {
                matrix.PostRotate(-90);
            }
            if (ei != null && ei.Orientation == ExifLib.ExifOrientation.BottomRight) {
                matrix.PostRotate(180);
            }

            BitmapFactory.Options options = new BitmapFactory.Options();

            // Decode Bounds
            options.InJustDecodeBounds = true;
            // With InJustDecodeBounds set, the decoder fills OutWidth and OutHeight without
            // allocating pixels.
            activity.Log("About to decode image bounds");
            try {
                BitmapFactory.DecodeFile(file.AbsolutePath, options);
            } catch(System.Exception e) {
                activity.Log("Image decode failed: {0}", e.ToString());
                return null;
            }

            // Scale bitmap
            int width = options.OutWidth;
            int height = options.OutHeight;
            options.InJustDecodeBounds = false; // Turn off bounds check
            // Integer division: a 3000-pixel-high photo gives 6, which the decoder rounds down to
            // a power of two, 4, so it decodes 750 rows. Photos under 960 high give 0 or 1, which
            // means no subsampling.
            options.InSampleSize = options.OutHeight/max_size; // Scale the image
            options.InPurgeable = true; // Erase the data if required

            // Decode data
            activity.Log("About to decode image {0}x{1}", width, height);
            Bitmap image = BitmapFactory.DecodeFile(file.AbsolutePath, options);
            // The height check guards the division on the next line.
            if (image == null || height <= 0) return null;
            activity.Log("About to scale image");
            // The width and height come from the bounds pass, not from the subsampled bitmap. A
            // 4000x3000 photo becomes 640x480.
            image = Bitmap.CreateScaledBitmap(image, (max_size * width / height), max_size, true);
            activity.Log("About to rotate image");
            // Rotation comes after scaling, so a shot rotated by 90 ends up 480 wide instead of
            // 480 high.
            image = Bitmap.CreateBitmap(image, 0, 0, image.Width, image.Height, matrix, true);
            activity.Log("Returning image");
            return image;
        }

        /// <summary>
        /// Same steps as the file version, but the stream is reopened for each pass because each
        /// decode consumes it.
        /// </summary>
        private static Bitmap fetchScaledBitmap(MainActivity activity, Android.Net.Uri uri)
        {
            int max_size = 480;
            Matrix matrix = new Matrix();
            ExifLib.JpegInfo ei = null;
            try {
                using(Stream fs = activity.ContentResolver.OpenInputStream(uri)) {
                    ei = ExifLib.ExifReader.ReadJpeg(fs);
                }
            } catch {
                ei = null;
            }
            if (ei != null && ei.Orientation == ExifLib.ExifOrientation.TopLeft) {
                matrix.PostRotate(0);
            }
            if (ei != null && ei.Orientation == ExifLib.ExifOrientation.RightTop) {
                matrix.PostRotate(90);
            }
            if (ei != null && ei.Orientation == ExifLib.ExifOrientation.LeftBottom) {
                matrix.PostRotate(-90);
            }
            if (ei != null && ei.Orientation == ExifLib.ExifOrientation.BottomRight) {
                matrix.PostRotate(180);
            }

            BitmapFactory.Options options = new BitmapFactory.Options();

            // Decode Bounds
            options.InJustDecodeBounds = true;
            try {
                using (Stream fs = activity.ContentResolver.OpenInputStream(uri)) {
                    // The empty Rect is only an out-parameter for padding.
                    BitmapFactory.DecodeStream(fs, new Rect(0, 0, 0, 0), options);
                }
            } catch(System.Exception e) {
                activity.Log("Image decode failed: {0}", e.ToString());
                return null;
            }

            // Scale bitmap
            int width = options.OutWidth;
            int height = options.OutHeight;
            options.InJustDecodeBounds = false; // Turn off bounds check
            options.InSampleSize = options.OutHeight/max_size; // Scale the image
            options.InPurgeable = true; // Erase the data if required

            // Decode data
            Bitmap image = null;
            // Unlike the bounds pass, a failure opening or decoding here is not caught and reaches
            // the caller.
            using (Stream fs = activity.ContentResolver.OpenInputStream(uri)) {
                image = BitmapFactory.DecodeStream(fs, new Rect(0, 0, 0, 0), options);
            }
            if (image == null || height <= 0) return null;
            image = Bitmap.CreateScaledBitmap(image, (max_size * width / height), max_size, true);
            image = Bitmap.CreateBitmap(image, 0, 0, image.Width, image.Height, matrix, true);
            return image;
        }

        public static bool hasCamera(MainActivity activity)
        {
            return activity.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureCamera);
        }

        public static bool hasPhotoLibrary(MainActivity activity)
        {
            // Always true; a gallery picker is assumed to be present.
            return true;
        }

        /// <summary>
        /// Keeps the camera task in _handler for as long as it runs, and clears it however it ends.
        /// </summary>
        public static async Task<IMediaFile> getCameraImage(MainActivity activity) 
        {
            _handler = getCameraImageRaw(activity);
            try {
                IMediaFile result = await _handler;
                return result;
            } finally {
                _handler = null;
            }
        }

        public static async Task<IMediaFile> getCameraImageRaw(MainActivity activity)
        {
            activity.Log("Starting Camera Capture");
            if (!hasCamera(activity)) {
                activity.Log("Phone does not have camera");
                return null;
            }

            // Any negative state is treated as denied, and the method returns null.
            var permState = await activity.RequestCameraPermission(false);
            if (permState < 0) {
                activity.Log("Camera Permission not granted");
                return null;
            }

            var intent = new Intent(MediaStore.ActionImageCapture);
            // A null ResolveActivity means no installed app handles the capture intent.
            if (intent.ResolveActivity(activity.PackageManager) == null) {
                activity.Log("No Camera App detected");
                return null;
            }

            Java.IO.File photo_file;
            try {
                photo_file = createImageFile(activity);
            } catch (Java.IO.IOException) {
                activity.Log("Couldn't create temp file");
                return null;
            }
            if (photo_file == null) {
                activity.Log("Couldn't create temp file");
                return null;
            }
            var app_name = activity.getAppName();
            // Same "<package>.fileprovider" authority scheme as the bug report attachments.
            // ExtraOutput makes the camera app write the full-size photo to this URI.
            var uri = FileProvider.GetUriForFile(activity, string.Format("{0}.fileprovider", activity.getAppPackageName()), photo_file);
            intent.PutExtra(MediaStore.ExtraOutput, uri);
            
            _receiver = new IntentReceiverTask();
            try {
                // Registered before the activity starts, so a result carrying
                // PICK_CAMERA_RESULTCODE finds its receiver.
                activity.RegisterIntentReceiver(MainActivity.PICK_CAMERA_RESULTCODE, _receiver);
                activity.StartActivityForResult(intent, MainActivity.PICK_CAMERA_RESULTCODE);
            
                activity.Log("Waiting for camera code {0}", MainActivity.PICK_CAMERA_RESULTCODE);
                await _receiver.Task;
                if (_receiver.Code != Result.Ok) {
                    activity.Log("Camera Activity Failed");
                    return null;
                }
                activity.Log("About to scale image");
                // If scaling returns null, DroidMedia still wraps it, and its accessors then
                // return null.
                Bitmap bitmap =  fetchScaledBitmap(activity, photo_file);
                photo_file.Delete();
                activity.Log("Returning image");
                return new DroidMedia(bitmap);
            } finally {
                _receiver = null;
            }
        }

        /// <summary>
        /// With no finally block here, _receiver is cleared by hand on both the failure path and
        /// the success path.
        /// </summary>
        public static async Task<IMediaFile> getGalleryImage(MainActivity activity)
        {
            var intent = new Intent(Intent.ActionGetContent);
            intent.AddCategory(Intent.CategoryOpenable);
            // ExtraLocalOnly asks pickers to offer only content already on the device.
            intent.PutExtra(Intent.ExtraLocalOnly, true);
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraReturnResult, true);

            _receiver = new IntentReceiverTask();
            activity.RegisterIntentReceiver(MainActivity.PICK_GALLERY_RESULTCODE, _receiver);
            activity.StartActivityForResult(intent, MainActivity.PICK_GALLERY_RESULTCODE);
            
            await _receiver.Task;
            if (_receiver.Code != Result.Ok) {
                activity.Log("Gallery Activity Failed");
                _receiver = null;
                return null;
            }
            // The picked image's URI is read from the result intent before the receiver is
            // dropped.
            var uri = _receiver.Intent.Data;
            _receiver = null;
            Bitmap image = fetchScaledBitmap(activity, uri);
            return new DroidMedia(image);
        }
    }
}
