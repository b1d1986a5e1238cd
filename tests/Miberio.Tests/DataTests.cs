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

		public TestPlatform () { Directory.CreateDirectory (Dir); }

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
		public void OnlyLocalEventsWaitForUploadAndAReplacedReadingIsHidden ()
		{
			var dm = new TestPlatform ().NewModel ();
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

	/// <summary>The few platform services the synchroniser asks the app for; everything else answers its default.</summary>
	public class TestCommonPlatform : DispatchProxy
	{
		public TestPlatform Platform;
		public DataModel Model;

		protected override object Invoke (MethodInfo m, object[] args)
		{
			switch (m.Name) {
			case "getDataModel": return Model;
			case "getThreadService": return Platform;
			case "getLogger": return Platform;
			case "isWifiConnected": return true;
			}
			return m.ReturnType.IsValueType && m.ReturnType != typeof (void) ? Activator.CreateInstance (m.ReturnType) : null;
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

	public class DataServerTests
	{
		[Fact]
		public async Task AReadingUploadedBySyncIsDownloadedByAFreshLogin ()
		{
			var l = new TcpListener (IPAddress.Loopback, 0);
			l.Start ();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop ();
			string dll = Path.GetFullPath (Path.Combine (AppContext.BaseDirectory, "../../../../../stubs/Server/bin/Debug/net10.0/Server.dll"));
			var server = Process.Start (new ProcessStartInfo ("dotnet") { ArgumentList = { dll, "--port", port.ToString (), "--user", "alice:secret" }, RedirectStandardOutput = true });
			try {
				server.StandardOutput.ReadLine ();
				Urls.ApiUrl = Urls.ImgUrl = "http://127.0.0.1:" + port;
				Urls.EnableTermsConditionsCheck = false;

				var platform = new TestPlatform ();
				var dm = platform.NewModel ();
				var cp = DispatchProxy.Create<ICommonPlatform, TestCommonPlatform> ();
				((TestCommonPlatform)(object)cp).Platform = platform;
				((TestCommonPlatform)(object)cp).Model = dm;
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
			} finally {
				server.Kill ();
			}
		}
	}
}
