/*
 * Tracks which firmware version is current for the BUDDYBAND2 and PUFFCLICKER device types and
 * returns firmware images for them. The constructor seeds release entries, plus test entries when
 * a test code is nonzero, from the versions embedded as assembly resources. It then starts a Timer
 * whose OnTimer callback polls XML version files over HTTP and stores newer entries.
 * GetCurrentReleaseVersion picks the release entry or, for opted-in beta testers, a newer test
 * entry. Get_PFP_Firmware and Get_BB2_Firmware turn a chosen entry into bytes, preferring embedded
 * images and falling back to them when a download fails. The four version fields are shared with
 * the timer path and guarded by lock(this).
 */
using System;
using System.Reflection;
using SelviTro;
using System.Threading.Tasks;
using System.Net.Http;
using System.Xml.Linq;

namespace Miberio
{
	public class FirmwareManager : Timer.AsyncDelegate
	{
		/// <summary>
		/// A test code of 0 means there is no embedded test image; while it stays 0, the
		/// constructor and the Get_*_Firmware methods skip their test-image handling.
		/// </summary>
		public static int BUILTIN_BB2_FIRMWARE_VERSION_TEST = 0;
		public static int BUILTIN_PFP_FIRMWARE_VERSION_TEST = 0;
		/// <summary>
		/// Release codes name the embedded resource files and seed the initial release entries; for
		/// example, 33 gives buddyband2_33.bin.
		/// </summary>
		public static int BUILTIN_BB2_FIRMWARE_VERSION_RELEASE = 33;
		public static int BUILTIN_PFP_FIRMWARE_VERSION_RELEASE = 43;

		private FirmwareVersion bb2_release_version_;
		private FirmwareVersion bb2_test_version_;
		private FirmwareVersion pfp_release_version_;
		private FirmwareVersion pfp_test_version_;
		private Timer timer_;
		/// <summary>
		/// Stays false until OnTimer first gets past its wifi check. GetVersion catches its own
		/// errors, so this becomes true even when every fetch returned null.
		/// GetCurrentReleaseVersion returns it alongside each version.
		/// </summary>
		private bool beta_valid_;

		/// <summary>
		/// Builds the resource name from the assembly name, e.g.
		/// "&lt;assembly&gt;.Devices.BuddyBand2.buddyband2_33.bin". The buffer is sized from the
		/// stream length and filled with a single Read.
		/// </summary>
		private static byte[] GetBuiltinFirmware_BB2_Release()
		{
			string item = string.Format ("buddyband2_{0}.bin", BUILTIN_BB2_FIRMWARE_VERSION_RELEASE);
			System.Reflection.Assembly assembly = typeof(FirmwareManager).GetTypeInfo().Assembly;
			string text = string.Format ("{0}.Devices.BuddyBand2.{1}", assembly.GetName ().Name, item);
			using (var resourceStream = assembly.GetManifestResourceStream (text)) {
				var bb2_firmware_data = new byte[resourceStream.Length];
				resourceStream.Read (bb2_firmware_data, 0, bb2_firmware_data.Length);
				return bb2_firmware_data;
			}
		}

		/// <summary>
		/// Works like the release loader but uses the test code, so it is reached only when that
		/// code is nonzero.
		/// </summary>
		private static byte[] GetBuiltinFirmware_BB2_Beta()
		{
			string item = string.Format ("buddyband2_{0}.bin", BUILTIN_BB2_FIRMWARE_VERSION_TEST);
			System.Reflection.Assembly assembly = typeof(FirmwareManager).GetTypeInfo().Assembly;
			string text = string.Format ("{0}.Devices.BuddyBand2.{1}", assembly.GetName ().Name, item);
			using (var resourceStream = assembly.GetManifestResourceStream (text)) {
				var bb2_firmware_data = new byte[resourceStream.Length];
				resourceStream.Read (bb2_firmware_data, 0, bb2_firmware_data.Length);
				return bb2_firmware_data;
			}
		}

		private static byte[] GetBuiltinFirmware_PFP()
		{
			string item = string.Format ("puffclickerp_{0}.bin", BUILTIN_PFP_FIRMWARE_VERSION_RELEASE);
			System.Reflection.Assembly assembly = typeof(FirmwareManager).GetTypeInfo().Assembly;
			// PUFFCLICKER images are looked up under the same Devices.BuddyBand2 resource folder,
			// e.g. puffclickerp_43.bin.
			string text = string.Format ("{0}.Devices.BuddyBand2.{1}", assembly.GetName ().Name, item);
			using (var resourceStream = assembly.GetManifestResourceStream (text)) {
				var bb2_firmware_data = new byte[resourceStream.Length];
				resourceStream.Read (bb2_firmware_data, 0, bb2_firmware_data.Length);
				return bb2_firmware_data;
			}
		}

		private static byte[] GetBuiltinFirmware_PFP_Beta()
		{
			string item = string.Format ("puffclickerp_{0}.bin", BUILTIN_PFP_FIRMWARE_VERSION_TEST);
			System.Reflection.Assembly assembly = typeof(FirmwareManager).GetTypeInfo().Assembly;
			string text = string.Format ("{0}.Devices.BuddyBand2.{1}", assembly.GetName ().Name, item);
			using (var resourceStream = assembly.GetManifestResourceStream (text)) {
				var bb2_firmware_data = new byte[resourceStream.Length];
				resourceStream.Read (bb2_firmware_data, 0, bb2_firmware_data.Length);
				return bb2_firmware_data;
			}
		}

		/// <summary>
		/// Returns the release entry for the device type together with beta_valid_. It returns the
		/// test entry instead when the user has both the beta-tester parameter and the local
		/// enable-beta-firmware flag and the test code is higher than the release code; for
		/// example, release 43 and test 50 gives test 50. Other device types give null.
		/// </summary>
		public Tuple<FirmwareVersion, bool> GetCurrentReleaseVersion(FirmwareDeviceType dt)
		{
			lock (this) {
				if (dt == FirmwareDeviceType.PUFFCLICKER) {

					FirmwareVersion version = pfp_release_version_;

					if (CommonApp.CurrentCommonApp.getDataModel().GetBoolParameter ("user-a84-betatester", -1, null)
					        && CommonApp.CurrentCommonApp.getDataModel().GetBoolLocalParameter ("enable-beta-firmware",false, -1, null)) {
						if (pfp_test_version_ != null) {
							if ((version == null) || (pfp_test_version_.Code > version.Code)) {
								return Tuple.Create (pfp_test_version_, beta_valid_);
							}
						}
					}

					// With this debug flag set, a copy of the entry is returned with its code
					// forced to 1000, keeping its type, filename and summary.
					if (DebugConstants.FakeFirmware) {
						version = new FirmwareVersion () {
							Code = 1000,
							DeviceType = version.DeviceType,
							Filename = version.Filename,
							Summary = version.Summary
						};
					}

					return Tuple.Create (version, beta_valid_);
				}
				else if (dt == FirmwareDeviceType.BUDDYBAND2) {
					FirmwareVersion version = bb2_release_version_;

					if (CommonApp.CurrentCommonApp.getDataModel().GetBoolParameter ("user-a84-betatester", -1, null)
						&& CommonApp.CurrentCommonApp.getDataModel().GetBoolLocalParameter ("enable-beta-firmware",false, -1, null)) {
						if (bb2_test_version_ != null) {
							if ((version == null) || (bb2_test_version_.Code > version.Code)) {
								return Tuple.Create (bb2_test_version_, beta_valid_);
							}
						}
					}

					if (DebugConstants.FakeFirmware) {
						version = new FirmwareVersion () {
							Code = 1000,
							DeviceType = version.DeviceType,
							Filename = version.Filename,
							Summary = version.Summary
						};
					}

					return Tuple.Create (version, beta_valid_);
				}
			}
			return null;
		}

		private FirmwareVersion GetCurrentTestVersion(FirmwareDeviceType dt)
		{
			lock (this) {
				if (dt == FirmwareDeviceType.BUDDYBAND2) {
					return bb2_test_version_;
				} else if (dt == FirmwareDeviceType.PUFFCLICKER) {
					return pfp_test_version_;
				}
			}
			return null;
		}

		/// <summary>
		/// Built-in entries have a null Filename, which makes the Get_*_Firmware methods serve the
		/// embedded image for them.
		/// </summary>
		public FirmwareManager (IThread thread, ILogger logger)
		{
			bb2_release_version_ = new FirmwareVersion () {
				Code = BUILTIN_BB2_FIRMWARE_VERSION_RELEASE,
				Summary = "The current BuddyBand2 firmware",
				Filename = null,
				DeviceType = FirmwareDeviceType.BUDDYBAND2
			};

			if (BUILTIN_BB2_FIRMWARE_VERSION_TEST != 0) {
				bb2_test_version_ = new FirmwareVersion () {
					Code = BUILTIN_BB2_FIRMWARE_VERSION_TEST,
					Summary = "The next BuddyBand2 firmware, currently experimental",
					Filename = null,
					DeviceType = FirmwareDeviceType.BUDDYBAND2
				};
			}

			pfp_release_version_ = new FirmwareVersion () {
				Code = BUILTIN_PFP_FIRMWARE_VERSION_RELEASE,
				Summary = "The current PUFFClicker firmware",
				Filename = null,
				DeviceType = FirmwareDeviceType.PUFFCLICKER
			};

			if (BUILTIN_PFP_FIRMWARE_VERSION_TEST != 0) {
				pfp_test_version_ = new FirmwareVersion () {
					Code = BUILTIN_PFP_FIRMWARE_VERSION_TEST,
					Summary = "The next PUFFClicker firmware, currently experimental",
					Filename = null,
					DeviceType = FirmwareDeviceType.PUFFCLICKER
				};
			}


			// The manager itself is passed as the timer's delegate; 43200 seconds is 12 hours.
			timer_ = new Timer (thread, logger, "Firmware Checker", 10, /* every 12 hrs */ 43200, this);
		}

		/// <summary>
		/// Resolves an entry to PUFFCLICKER image bytes. The embedded codes are checked before the
		/// fetched entries, so a server entry whose code equals the embedded release code still
		/// loads the embedded file. A code matching no known entry, a null filename, a failed
		/// request or a non-success status all fall back to the embedded release image.
		/// </summary>
		public async Task<byte[]> Get_PFP_Firmware(FirmwareVersion f)
		{
			string filename = null;

			if (f.Code == BUILTIN_PFP_FIRMWARE_VERSION_RELEASE) {
				return GetBuiltinFirmware_PFP ();
			} else if ((BUILTIN_PFP_FIRMWARE_VERSION_TEST != 0) && (f.Code == BUILTIN_PFP_FIRMWARE_VERSION_TEST)) {
				return GetBuiltinFirmware_PFP_Beta ();
			} else if (f.Code == pfp_release_version_.Code) {
				filename = pfp_release_version_.Filename;
			} else if ((pfp_test_version_ != null) && (f.Code == pfp_test_version_.Code)) {
				filename = pfp_test_version_.Filename;
			} else {
				return GetBuiltinFirmware_PFP ();
			}

			if (filename == null) {
				return GetBuiltinFirmware_PFP ();
			}

			try {
				var client = new HttpClient ();
				var response = await client.GetAsync ("https://downloads.example/assets/content/files/bb2firmware/" + filename).ConfigureAwait (false);
				response.EnsureSuccessStatusCode ();
				return await response.Content.ReadAsByteArrayAsync ();
			} catch {
				CommonApp.CurrentCommonApp.Log ("Network error fetching firmware");
				return GetBuiltinFirmware_PFP();
			}
		}

		/// <summary>
		/// Mirrors Get_PFP_Firmware for BUDDYBAND2; for example, code 33 returns buddyband2_33.bin
		/// from the assembly without any request.
		/// </summary>
		public async Task<byte[]> Get_BB2_Firmware(FirmwareVersion f)
		{
			string filename = null;

			if (f.Code == BUILTIN_BB2_FIRMWARE_VERSION_RELEASE) {
				return GetBuiltinFirmware_BB2_Release ();
			} else if ((BUILTIN_BB2_FIRMWARE_VERSION_TEST != 0) && (f.Code == BUILTIN_BB2_FIRMWARE_VERSION_TEST)) {
				return GetBuiltinFirmware_BB2_Beta ();
			} else if (f.Code == bb2_release_version_.Code) {
				filename = bb2_release_version_.Filename;
			} else if ((bb2_test_version_ != null) && (f.Code == bb2_test_version_.Code)) {
				filename = bb2_test_version_.Filename;
			} else {
				return GetBuiltinFirmware_BB2_Release ();
			}

			if (filename == null) {
				return GetBuiltinFirmware_BB2_Release ();
			}

			try {
				var client = new HttpClient ();
				var response = await client.GetAsync ("https://downloads.example/assets/content/files/bb2firmware/" + filename).ConfigureAwait(false);
				response.EnsureSuccessStatusCode ();
				return await response.Content.ReadAsByteArrayAsync ();
			} catch  {
				CommonApp.CurrentCommonApp.Log ("Network error fetching firmware");
				return GetBuiltinFirmware_BB2_Release();
			}
		}

		/// <summary>
		/// Downloads an XML file and reads the root's version, summary and file child elements into
		/// an entry; the version must fit in an Int16. Any failure, such as a missing element or
		/// unparsable text, is logged and gives null.
		/// </summary>
		private async Task<FirmwareVersion> GetVersion(string filename)
		{
			try {
				var client = new HttpClient ();
				var response = await client.GetAsync ("https://downloads.example/assets/content/files/bb2firmware/" + filename).ConfigureAwait(false);
				var s = await response.Content.ReadAsStringAsync ();
				var doc = XDocument.Parse (s);
				var version = Convert.ToInt16(doc.Root.Element ("version").Value);
				var summary = doc.Root.Element ("summary").Value;
				var file = doc.Root.Element ("file").Value;

				CommonApp.CurrentCommonApp.Log ("Latest {0} version: {1}", filename, version);

				return new FirmwareVersion () {
					Code = version,
					Filename = file,
					Summary = summary,
					DeviceType = FirmwareDeviceType.BUDDYBAND2
				};

			} catch  {
				CommonApp.CurrentCommonApp.Log ("Network error checking firmware version");

				return null;
			}
		}
		/// <summary>
		/// Skips the poll when there is no wifi. The four version files are fetched one after
		/// another outside the lock; only the field updates happen inside it.
		/// </summary>
		public async Task OnTimer()
		{
			// If we have no wifi connection, don't bother doing this now.
			if (!CommonApp.CurrentCommonApp.isWifiConnected ()) {
				return;
			}

			try {
				var bb2_release_version = await GetVersion ("version_app4.xml");
				var bb2_test_version    = await GetVersion ("version_app4_test.xml");
				var pfp_release_version = await GetVersion ("pfp_version_app4.xml");
				var pfp_test_version    = await GetVersion ("pfp_version_app4_test.xml");

				var changed = false;

				lock (this) {

					// A release entry is replaced when the fetched code is equal or higher, so a
					// same-code server entry that carries a filename replaces the built-in one.
					// Test entries need a strictly higher code.
					if (bb2_release_version != null) {
						if ((bb2_release_version_ == null) || (bb2_release_version_.Code <= bb2_release_version.Code)) {
							bb2_release_version_ = bb2_release_version;
							changed = true;
						}
					}

					if (bb2_test_version != null) {
						if ((bb2_test_version_ == null) || (bb2_test_version_.Code < bb2_test_version.Code)) {
							bb2_test_version_ = bb2_test_version;
							changed = true;
						}
					}

					if (pfp_release_version != null) {
						if ((pfp_release_version_ == null) || (pfp_release_version_.Code <= pfp_release_version.Code)) {
							pfp_release_version_ = pfp_release_version;
							changed = true;
						}
					}

					if (pfp_test_version != null) {
						if ((pfp_test_version_ == null) || (pfp_test_version_.Code < pfp_test_version.Code)) {
							pfp_test_version_ = pfp_test_version;
							changed = true;
						}
					}
				}

				beta_valid_ = true;

				// The same BB2VersionChanged message is sent whichever device's entry changed.
				if (changed) {
					MessageCenterUtils.Send("BB2VersionChanged");
				}

			} catch (Exception ex) {
				CommonApp.CurrentCommonApp.Log ("Checking firmware version: {0}", ex.ToString());
			}

		}
	}
}
