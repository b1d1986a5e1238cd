/*
 * Summarises one day's events per tracker key. Each numeric item whose key has metadata updates a
 * TrackerSummary that holds the value range, the time span covered and per-source figures.
 * Continuous and enumeration keys keep a minimum and a maximum, while other keys are summed into
 * Min, with Max mirroring it. For overlay keys from an overlay source, a repeated start time
 * replaces the earlier value with the larger one instead of adding to it. The constructor also
 * sets IsProtected and HasOverlay for the day, and callers read the results through TryGetValue.
 */
using System;
using System.Collections.Generic;
using SelviTro;

namespace Miberio
{
	public class DaySummary
	{
		public DateTime Date { get; private set; }
		public bool IsProtected { get; private set; }
		public bool HasOverlay { get; private set; }

		Dictionary<string, TrackerSummary> summary_ = new Dictionary<string, TrackerSummary>();
		public DaySummary (DateTime date, SortedEventItems events)
		{
			Date = date;
			summary_.Clear ();

			IsProtected = false;
			HasOverlay = false;
			// A null event list leaves the summary empty and both flags false.
			if(events == null)
				return;

			foreach (var evt in events) {
				// The OR keeps the day marked as protected once any single event is protected.
				IsProtected |= Protection.IsProtected (evt.Source, evt.NumericItems.Keys);
				bool flgOverlaySource = Protection.IsOverlaySource (evt.Source);
				foreach (var keyValue in evt.NumericItems) {
					var meta = CommonApp.CurrentCommonApp.getDataModel ().FindMetadata (keyValue.Key);
					// Keys without metadata are skipped entirely, including their per-source
					// figures.
					if (meta == null)
						continue;
					bool flgOverlay = Protection.IsOverlayType (keyValue.Key);
					TrackerSummary trackerSummary = null;
					if (!summary_.TryGetValue (keyValue.Key, out trackerSummary)) {
						trackerSummary = new TrackerSummary {
								Meta = meta,
								BySource = new Dictionary<string, SourceCount>(),
								MinTime = evt.StartDate,
								MaxTime = evt.EndDate
						};
						summary_.Add (keyValue.Key, trackerSummary);
						trackerSummary.Min = keyValue.Value;
						trackerSummary.Max = keyValue.Value;
						// Recording LastDate here lets a later copy with the same start time be
						// recognised as a duplicate.
						if (flgOverlay && flgOverlaySource) {
							HasOverlay = true;
							trackerSummary.LastDate = evt.StartDate;
							trackerSummary.LastVal = keyValue.Value;
						}

					} else {
						if(evt.StartDate < trackerSummary.MinTime)
							trackerSummary.MinTime = evt.StartDate;
						if(evt.EndDate > trackerSummary.MaxTime)
							trackerSummary.MaxTime = evt.EndDate;

						if (meta.IsContinuous || meta.IsEnumeration) {

							// only do this for continuous types
							if (keyValue.Value < trackerSummary.Min)
								trackerSummary.Min = keyValue.Value;
							if (keyValue.Value > trackerSummary.Max)
								trackerSummary.Max = keyValue.Value;

						} else {

							// only sum the overlay types from the overlay sources, which in this instance is the device source
							if (flgOverlay && flgOverlaySource) {
								HasOverlay = true;
								// LastDate is null after a non-overlay addition, so the next
								// overlay value is always added rather than compared.
								if(trackerSummary.LastDate.HasValue && trackerSummary.LastDate == evt.StartDate) {

									// Just save the higher value for this day and drop any extra copies.
									if (keyValue.Value > trackerSummary.LastVal) {
										// Swaps the earlier copy for the larger one: with Min 10,
										// LastVal 3 and a new value 5, Min becomes 10 - 3 + 5 =
										// 12.
										trackerSummary.Min = trackerSummary.Min - trackerSummary.LastVal + keyValue.Value;
										trackerSummary.Max = trackerSummary.Min;
										trackerSummary.LastVal = keyValue.Value;
									}

								} else { // Add it
											trackerSummary.Min += keyValue.Value;
											trackerSummary.Max = trackerSummary.Min;
											trackerSummary.LastDate = evt.StartDate;
											trackerSummary.LastVal = keyValue.Value;
								}

								// accumulate anything that isn't a rescued duplicate or from the overlay source.
							} else {
								trackerSummary.Min += keyValue.Value;
								trackerSummary.Max = trackerSummary.Min;
								trackerSummary.LastDate = null;
							}
						}
					}

					SourceCount source = null;
					if(!trackerSummary.BySource.TryGetValue(evt.Source, out source)) {
						source = new SourceCount{ 
							Events = new HashSet<string>()
						};
						trackerSummary.BySource.Add (evt.Source, source);
						source.Min = keyValue.Value;
						source.Max = keyValue.Value;
					} else {
						// Only continuous keys keep a range per source; enumerations and all other
						// keys are summed per source, with no duplicate check.
						if (meta.IsContinuous) {
							if(keyValue.Value > source.Max)
				                source.Max = keyValue.Value;
							if (keyValue.Value < source.Min)
								source.Min = keyValue.Value;
						} else {
							source.Max += keyValue.Value;
							source.Min = source.Max;
						}
					}

					// Event ids are kept in a set, so the same event seen again adds no second
					// entry.
					source.Events.Add (evt.Guid);
					
				}
			}
		}

		class ValueBox {
			public double Value { get; set; }
		}

		public class SourceCount {
			public double Max { get; set; }
			public double Min { get; set; }
			public HashSet<string> Events { get; set; }
		}

		public class TrackerSummary {

			public MetaData Meta { get; set; }

			/// <summary>
			/// Enumerations count as Aggregate here because only IsContinuous is tested, although
			/// the constructor keeps a min and max for them.
			/// </summary>
			public bool Aggregate { get { return !Meta.IsContinuous; }} 
			public bool Continuous { get { return !Aggregate; }}
			public bool Bulk { get { return Meta.IsBulk; }}
			public bool Sparse { get { return !Bulk;}}

			public double Min { get; set; }
			public double Max { get; set; }
			public DateTime MinTime { get; set;}
			public DateTime MaxTime { get; set; }

			public Dictionary<string, SourceCount> BySource { get; set; }
			public DateTime? LastDate { get; set; }
			public double LastVal { get; set; }
		}

		public bool TryGetValue (string tracker, out TrackerSummary value)
		{
			return summary_.TryGetValue (tracker, out value);
		}
	}
}
