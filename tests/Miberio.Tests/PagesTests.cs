/*
 * Covers medication alarms built from a prescription schedule, lookups in a graph DataChunk, and
 * MetaData conversions, zone colours and labels. Only the first test builds a model and an app.
 */
using System;
using System.Collections.Generic;
using Miberio.Graph;
using SelviTro;
using Xamarin.Forms;
using Xunit;

namespace Miberio.Tests
{
	public class PagesTests
	{
		[Fact]
		public void AMedicationBatchRingsDailyAtEachTimeOfItsPrescriptionSchedule ()
		{
			var platform = new TestPlatform ();
			var dm = platform.NewModel ();
			Application.Current = new TestApp (TestCommonPlatform.Make<ICommonPlatform> (dm, platform));
			dm.SetPrimaryUser (7, "token", db => { });
			var prescription = Guid.NewGuid ().ToString ();
			var batch = Guid.NewGuid ();
			var now = DateTime.UtcNow;
			// Each schedule row holds its time in the fourth item, so this prescription has two
			// times, 08:30 and 20:05.
			dm.SetData (SourceName.Application, Guid.NewGuid (), now, now, null, new Dictionary<string, object> {
				{ TrackerName.PRESCRIPTION_SCHEDULE, new PrescriptionScheduleObject { schedule = new [] { new [] { "", "", "", "08:30" }, new [] { "", "", "", "20:05" } } } }
			}, relatedguid: prescription);
			// The batch is tied to the prescription by the same relatedguid, and that is the link
			// ScheduleForBatch follows.
			dm.SetData (SourceName.Application, batch, now, now, null, new Dictionary<string, object> {
				{ TrackerName.PRESCRIPTION_BATCH, new PrescriptionBatchObject () }
			}, relatedguid: prescription);

			var alarms = PrescriptionUtils.ScheduleForBatch (dm, batch);

			// Each alarm carries day mask 255, and hour and minute print as numbers, so 20:05
			// reads "20:5".
			Assert.Equal (new [] { "255 8:30", "255 20:5" }, alarms.ConvertAll (a => a.DayMask + " " + a.Hour + ":" + a.Minute));
			// A batch id with no stored batch gives null, not an empty list.
			Assert.Null (PrescriptionUtils.ScheduleForBatch (dm, Guid.NewGuid ()));
		}

		[Fact]
		public void GraphChunkVisitsPointsInHalfOpenRangeInOrder ()
		{
			// Points are added out of x order, with x 3, 1 and then 2.
			var chunk = new DataChunk ();
			chunk.addScalar0 (3, 3, 30, null);
			chunk.addScalar0 (1, 1, 10, null);
			chunk.addScalar0 (2, 2, 20, null);
			var seen = new List<double> ();
			// visitBetween(1, 3) includes x=1 and excludes x=3, and visits in x order, so it sees
			// 10 and then 20.
			chunk.visitBetween (1, 3, d => seen.Add (d.y0));
			Assert.Equal (new List<double> { 10, 20 }, seen);
		}

		[Fact]
		public void GraphChunkMergesTwoSeriesAtTheSameX ()
		{
			var chunk = new DataChunk ();
			chunk.addScalar0 (5, 5, 120, null);
			chunk.addScalar1 (5, 5, 80, null);
			// A y0 and a y1 at the same x make one datum with both values valid.
			Assert.Equal (1, chunk.Count);
			Datum found = null;
			Assert.True (chunk.earliestDataAfter (5, d => found = d, false));
			Assert.True (found.y0valid && found.y1valid);
			Assert.Equal (120, found.y0);
			Assert.Equal (80, found.y1);
		}

		[Fact]
		public void GraphChunkFallsBackToCachedNeighbourOnlyWhenAsked ()
		{
			var chunk = new DataChunk ();
			chunk.addScalar0 (10, 10, 1, null);
			chunk.setLatestBefore0 (2, 7, null);
			Datum found = null;
			// Strictly before x=10 no point is stored, so the lookup fails unless it may use the
			// cached neighbour at x=2.
			Assert.False (chunk.latestDataBefore (10, d => found = d, false));
			Assert.True (chunk.latestDataBefore (10, d => found = d, true));
			Assert.Equal (2, found.x);
			// At x=11 the stored point at x=10 is found, with no need for the cache.
			Assert.True (chunk.latestDataBefore (11, d => found = d, false));
			Assert.Equal (10, found.x);
		}

		[Fact]
		public void Hba1cConvertsBetweenPercentAndMmolPerMol ()
		{
			// 7.0 percent reads as 53.1 mmol/mol to one decimal, and converting back gives 7.0 to
			// six digits.
			Assert.Equal (53.1, MetaData.HBA1C.DbToMetric (7.0), 1);
			Assert.Equal (7.0, MetaData.HBA1C.MetricToDb (MetaData.HBA1C.DbToMetric (7.0)), 6);
		}

		[Fact]
		public void AFullOxygenSaturationIsInTheGreenZone ()
		{
			Assert.Equal (DataColors.RAG_GREEN, MetaData.OXYGEN.ragColor (100, NGraphics.Colors.Black));
		}

		[Theory]
		[InlineData (-1, "Pre-Prandial")]
		[InlineData (1.9, "Post-Prandial")]
		[InlineData (2, "Fasting")]
		[InlineData (0, "No Reading Type")]
		public void GlucoseReadingTypeCodesReadAsLabels (double code, string label)
		{
			Assert.Equal (label, MetaData.BLOOD_GLUCOSE_READING_TYPE.ToHumanString (code));
		}
	}
}
