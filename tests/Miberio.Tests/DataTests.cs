using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SelviTro;
using Xamarin.Forms;
using Xunit;

// The apps and the server address are process-wide (Application.Current, Urls): the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Miberio.Tests
{
	/// <summary>
	/// The platform parts that 003's MainActivity gives the data model, for a model whose files
	/// live in a temporary folder.
	/// </summary>
	public class TestPlatform : IBusyHandler, ILogger, IThread, IDataPaths
	{
		public readonly string Dir = Path.Combine (Path.GetTempPath (), "miberio-" + Guid.NewGuid ().ToString ("N"));
		int busy_;

		/// <summary>No test reaches the hosts the code names: until a test starts its own server, the apps talk to a closed local port.</summary>
		static TestPlatform () { Urls.ApiUrl = Urls.ImgUrl = Urls.WebUrl = Urls.TermsUrl = "http://127.0.0.1:9"; }

		public TestPlatform () { Directory.CreateDirectory (Dir); Xamarin.Forms.Forms.Init (null, null); }

		public bool incBusy () { Interlocked.Increment (ref busy_); return true; }
		public void decBusy (bool bv) { Interlocked.Decrement (ref busy_); }
		public bool IsBusy () { return busy_ > 0; }

		public void Log (string msg, params object[] args) { }
		public List<string> Load () { return new List<string> (); }
		public void FileRaw (int steps, BuddyBand2RawDataSet data, string text) { }

		public long ThreadId () { return Environment.CurrentManagedThreadId; }
		public void SyncSleep (double seconds) { Thread.Sleep (TimeSpan.FromSeconds (seconds)); }
		public void ResetThreads () { }
		public void StartThread (string name, Action thread) { new Thread (() => thread ()) { IsBackground = true, Name = name }.Start (); }

		public string getMachineDB () { return Path.Combine (Dir, DataModelBase.DbName ("test", true)); }
		public string getPrimaryDB () { return Path.Combine (Dir, DataModelBase.DbName ("test", false)); }
		public string getSecondaryDB (long userid) { return Path.Combine (Dir, DataModelBase.DbName ("test", false, userid)); }

		/// <summary>A data model made as 003's MainActivity makes it.</summary>
		public DataModel NewModel () { return new DataModel (this, this, this, this, null); }
	}

	public class DataTests
	{
		[Fact]
		public void AReadingWrittenIsSummedByTheActivitySummaryQuery ()
		{
			var dm = new TestPlatform ().NewModel ();
			dm.SetPrimaryUser (7, "token", db => { });
			var when = DateTime.UtcNow.AddHours (-1);

			dm.AddNumericData (SourceName.Application, "Steps", 1234, when);

			Assert.Equal (1234, dm.SmartSummedNumericDataForTracker ("Steps", when.AddHours (-1), when.AddHours (1)));
		}

		[Fact]
		public void TheEarliestSurveyAfterADayIsTheFirstTakenAfterIt ()
		{
			var dm = new TestPlatform ().NewModel ();
			dm.SetPrimaryUser (7, "token", db => { });
			var day = DateTime.UtcNow.AddDays (-3);
			foreach (var score in new [] { 1, 2 })
				dm.SetData (SourceName.Application, Guid.NewGuid (), day.AddDays (score), day.AddDays (score), null, new Dictionary<string, object> {
					{ TrackerName.ASTHMA_OVER12_SURVEY, new Dictionary<string, int> { { "score", score } } } });

			Assert.Equal ("{\"score\":1}", dm.GetEarliestJsonItemForType (TrackerName.ASTHMA_OVER12_SURVEY, day).Value);
		}

		[Fact]
		public void ACustomTrackerWhoseIconChangedIsFetchedFromItsNewAddress ()
		{
			var dm = new TestPlatform ().NewModel ();
			var tracker = new RawCustomTracker { id = 5, name = "@Mood", numeric = "Counted", encoding = "decimal", image = "mood-1.png", modified = DateTime.UtcNow.AddDays (-1) };
			List<TrackerImage> images = null;
			dm.SetPrimaryUser (7, "token", db => {
				dm.UpdateRawCustomTracker (tracker, db);
				tracker.image = "mood-2.png";   // a later sync brings the tracker with its new icon
				tracker.modified = DateTime.UtcNow;
				dm.UpdateRawCustomTracker (tracker, db);
				images = db.Query<TrackerImage> ("select * from TrackerImage where OutOfDate=?", true);
			});

			Assert.Equal ("mood-2.png", Assert.Single (images).Url);
		}

		[Fact]
		public void OnlyLocalEventsWaitForUploadAndAReplacedReadingIsHidden ()
		{
			var platform = new TestPlatform ();
			var dm = platform.NewModel ();
			Application.Current = new TestApp (TestCommonPlatform.Make<ICommonPlatform> (dm, platform));   // InsertEvent reads the app's model
			var when = DateTime.UtcNow.AddHours (-2);
			var from_server = new RawEvent { guid = Guid.NewGuid ().ToString (), start_date = when, end_date = when, source = "app",
				data_types = new List<string> { "Weight" }, data = new List<object> { 80.0 } };
			dm.SetPrimaryUser (7, "token", db => dm.InsertEvent (from_server, true, null, null, db));
			Assert.Equal (0, dm.GetUploadCount ());

			dm.AddNumericData (SourceName.Application, "Weight", 70, when.AddHours (1));
			string first = dm.GetLatestNumericItemForType ("Weight").Guid;
			dm.AddNumericData (SourceName.Application, "Weight", 72, when.AddHours (1), first);

			Assert.Equal (2, dm.GetUploadCount ());
			var seen = new List<double> ();
			dm.NumericDataForTracker ("Weight", when.AddHours (-1), when.AddHours (2), (d, v) => seen.Add (v));
			Assert.Equal (new List<double> { 80, 72 }, seen);
		}
	}

	/// <summary>A Bluetooth link that connects at once and keeps what is written to the device.</summary>
	public class TestBluetooth : IBluetoothManager, IBluetoothCore
	{
		public IBluetoothDelegate User;
		public List<byte[]> Written = new List<byte[]> ();

		public IBluetoothCore openBluetooth (string module_name, IBluetoothDelegate user, bool lockout) { User = user; return this; }
		public bool isBluetoothSupported () { return true; }
		public void Shutdown () { }
		public void closeBluetooth () { }
		public void startScanning () { }
		public void connectDevice (Guid identifier, ServiceDescriptor svc1, ServiceDescriptor svc2, ServiceDescriptor svc3) { }
		public void resetToIdle () { }
		public void startNotifying (Guid characteristic) { }
		public void readCharacteristic (Guid characteristic) { }
		public void writeCharacteristic (Guid characteristic, byte[] data) { lock (Written) Written.Add (data); }
		public Guid getConnectedDevice () { return Guid.Empty; }
		public bool notAuthorized () { return false; }
		public bool notPowered () { return false; }
		public bool locationRequiredAndNotEnabled () { return false; }
		public Guid getPairedDeviceByName (string name) { return Guid.Empty; }
		public void reInitialise () { }
	}

	public class BandTests : IBuddyBand2Delegate
	{
		public void BuddyBand2StatusChanged () { }

		[Fact]
		public void StepsTheBandStreamsAreStoredOnceTheStreamEnds ()
		{
			var p = new TestPlatform ();
			var dm = p.NewModel ();
			dm.SetPrimaryUser (7, "token", db => { });
			BuddyBand2Proxy.setSettings (dm, new BuddyBand2Settings { BluetoothID = Guid.NewGuid () });
			var bt = new TestBluetooth ();
			var band = new BuddyBand2 (dm, p, p, bt, this, false);
			band.Init ();
			Action<byte[]> rx = data => bt.User.dataReceived (Miberio.BuddyBand2Constants.read_char, data);

			bt.User.deviceConnected ();
			rx (new byte[] { 0x40, 0, 0, 20 });   // version 20, not in pair mode
			rx (new byte[] { 0x82, 0 });          // time set
			rx (new byte[] { 0x81, 0 });          // user set
			rx (new byte[] { 0x83, 0 });          // alarm set: the stream is asked for from the start
			rx (new byte[] { 0x42, 5, (byte)'w', (byte)'h', (byte)':', (byte)'0', 0 });
			var t = DateTime.Now.AddHours (-1);   // firmware before 30 keeps local time
			rx (new byte[] { 0x44, 6, 0, (byte)(t.Year - 2000), (byte)(t.Month - 1), (byte)(t.Day - 1), (byte)t.Hour, (byte)t.Minute });
			rx (new byte[] { 0x44, 7, 0x40, 120, 0, 30 });   // minutes 0 and 2 walked, minute 1 empty
			Assert.Equal (0, dm.SummedNumericDataForTracker ("Steps", DateTime.UtcNow.AddHours (-3), DateTime.UtcNow));
			rx (new byte[] { 0x48 });
			band.TearDown ();

			Assert.Equal (150, dm.SummedNumericDataForTracker ("Steps", DateTime.UtcNow.AddHours (-3), DateTime.UtcNow));
			Assert.Equal ("BuddyBand2", dm.GetLatestNumericItemForType ("Steps").Source);
		}
	}

	/// <summary>
	/// The platform an app head gives its app (ICommonPlatform, IA4Platform, IAsthmaPlatform): the test data model,
	/// thread and logger, a synchroniser on them, the app's name; every other member answers its type's default.
	/// </summary>
	public class TestCommonPlatform : DispatchProxy
	{
		public TestPlatform Platform;
		public DataModel Model;
		public string Name;
		Synchroniser sync_;

		protected override object Invoke (MethodInfo m, object[] args)
		{
			switch (m.Name) {
			case "getDataModel": return Model;
			case "getThreadService": return Platform;
			case "getLogger": return Platform;
			case "getAppName": return Name;
			case "isWifiConnected": return true;
			case "getGraphicsPlatform": return new NGraphics.AndroidPlatform ();
			case "getSynchroniser": return sync_ ?? (sync_ = new Synchroniser (Platform, Platform, Platform, Model));
			}
			return m.ReturnType.IsValueType && m.ReturnType != typeof (void) ? Activator.CreateInstance (m.ReturnType) : null;
		}

		public static T Make<T> (DataModel model, TestPlatform platform, string name = "Test") where T : class
		{
			ForgetTrackers ();
			var proxy = Create<T, TestCommonPlatform> ();
			var self = (TestCommonPlatform)(object)proxy;
			self.Platform = platform;
			self.Model = model;
			self.Name = name;
			return proxy;
		}

		/// <summary>
		/// MetaData keeps the app's trackers process-wide, made by the app current when they are first asked for; on a
		/// phone each app has its own process. Forgotten before each app a test starts, they are made by that app.
		/// </summary>
		public static void ForgetTrackers ()
		{
			Func<string, FieldInfo> field = name => typeof (MetaData).GetField (name, BindingFlags.NonPublic | BindingFlags.Static);
			lock (field ("locker").GetValue (null))
				field ("metadata").SetValue (null, null);
		}
	}

	public class TestApp : CommonApp
	{
		public TestApp (ICommonPlatform platform) : base (platform) { Shutdown (); }
		public override View MakePage (string route, string arg) { return null; }
		public override Tuple<Page, string> MakeMenu (bool logged_in) { return null; }
		public override View MakeReloginView (Action done) { return null; }
		public override void ClearMessageBadge () { }
		public override bool IsMessageBadged () { return false; }
		public override bool AllowBodyAnalysisforU16 () { return false; }
		public override void GotoUploadStatus () { }
		public override void GotoDisclaimer (Action complete_action) { }
		public override string GetLocalRouteOverride (string route) { return route; }
		public override bool HasEditMedicationPermission () { return false; }
		public override void MakeMetaData () { }
	}

	/// <summary>The REST server stand-in (stubs/Server), started on a free local port with the users given ("alice:secret bob:pw").</summary>
	public static class TestServer
	{
		public static Process Start (string users, out int port)
		{
			var l = new TcpListener (IPAddress.Loopback, 0);
			l.Start ();
			port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop ();
			string dll = Path.GetFullPath (Path.Combine (AppContext.BaseDirectory, "../../../../../stubs/Server/bin/Debug/net10.0/Server.dll"));
			var info = new ProcessStartInfo ("dotnet") { ArgumentList = { dll, "--port", port.ToString () }, RedirectStandardOutput = true };
			foreach (string user in users.Split (' ')) {
				info.ArgumentList.Add ("--user");
				info.ArgumentList.Add (user);
			}
			var server = Process.Start (info);
			server.StandardOutput.ReadLine ();
			return server;
		}
	}

	public class DataServerTests
	{
		[Fact]
		public async Task AReadingUploadedBySyncIsDownloadedByAFreshLogin ()
		{
			int port;
			var server = TestServer.Start ("alice:secret", out port);
			try {
				var platform = new TestPlatform ();
				Urls.ApiUrl = Urls.ImgUrl = "http://127.0.0.1:" + port;
				Urls.EnableTermsConditionsCheck = false;
				var dm = platform.NewModel ();
				var cp = TestCommonPlatform.Make<ICommonPlatform> (dm, platform);
				Application.Current = new TestApp (cp);

				Assert.True (await dm.Login ("alice", "secret", (a, b, c) => { }));
				var when = DateTime.UtcNow.AddHours (-1);
				dm.AddNumericData (SourceName.Application, "Weight", 71.5, when);
				var sync = new Synchroniser (platform, platform, platform, dm);
				sync.kick (upload_events: true);
				for (int i = 0; i < 80 && sync.GetState () != SynchroniserState.IDLE; i++)
					await Task.Delay (500);
				Assert.Equal (SynchroniserState.IDLE, sync.GetState ());

				var fresh = new TestPlatform ().NewModel ();
				Assert.True (await fresh.Login ("alice", "secret", (a, b, c) => { }));
				Assert.Equal (71.5, fresh.GetLatestNumericItemForType ("Weight").Value);
				dm.DisableSequencer ();   // its synchroniser outlives the test: no later kick syncs it with another test's server
			} finally {
				server.Kill ();
			}
		}

		[Fact]
		public async Task ATokenRefusedAtTheTermsCheckAsksTheUserToLogInAgain ()
		{
			int port;
			var server = TestServer.Start ("alice:secret", out port);
			try {
				var platform = new TestPlatform ();
				Urls.ApiUrl = Urls.ImgUrl = "http://127.0.0.1:" + port;
				var dm = platform.NewModel ();
				dm.setTermsConditionCheck (true);
				Application.Current = new TestApp (TestCommonPlatform.Make<ICommonPlatform> (dm, platform));
				dm.SetPrimaryUser (1, "token-of-an-earlier-run", db => { });   // as the app restarts with its stored login
				dm.EnableSequencer ();

				var sync = new Synchroniser (platform, platform, platform, dm);
				Assert.Equal (SynchroniserPassResult.AUTH_ERROR, await sync.SpecialPass (true));
				dm.DisableSequencer ();   // its synchroniser outlives the test: no later kick syncs it with another test's server
				Android.StandIn.Host.WaitForIdle ();   // the AuthFailed message reaches this test's app, not the next test's
			} finally {
				server.Kill ();
			}
		}
	}
}
