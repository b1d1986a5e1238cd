/*
 * Loads prescription records from the shared data model, turns their JSON into PrescriptionObject
 * instances and caches them in a list that is built the first time any lookup needs it. Each
 * prescription is then enriched by related-record queries: any "Prescription-Complete" record
 * marks it completed, and otherwise the last "Prescription-Schedule" record supplies its schedule.
 * Batches and their taken doses are loaded per prescription on demand through UpdateBatches and
 * UpdateDoses, and the dose queries filter those doses by date. The updating flag is raised while
 * the cache is rebuilt so that GetPrescriptionFromBatchGuid returns null instead of walking a
 * half-built list.
 */
using System;
using System.Collections.Generic;
using SelviTro;
using Newtonsoft.Json;

namespace Miberio
{
	public class PrescriptionManager
	{
		private DataModel _model;
		private SortedJsonItem _prescriptions;
		/// <summary>
		/// Null until build_prescriptions runs, which is how every public lookup decides whether to
		/// build the cache.
		/// </summary>
		private List<PrescriptionObject> _prescription_objects;
		private bool updating;

		public PrescriptionManager ()
		{
			_model = CommonApp.CurrentCommonApp.getDataModel ();
		}

		/// <summary>
		/// Appends to _prescription_objects, so callers must have built that list first; the
		/// record's Guid becomes the object's guid and is parsed as a System.Guid for the related
		/// queries.
		/// </summary>
		PrescriptionObject build_single_prescription(JsonItem p)
		{

			PrescriptionObject po = JsonConvert.DeserializeObject<PrescriptionObject> (p.Value);
			po.guid = p.Guid;

			//first, check if we are completed
			SortedJsonItem Comp_Prescriptions = new SortedJsonItem ();
			_model.JsonDataForTrackerByRelatedToGuid ("Prescription-Complete", System.Guid.Parse (po.guid),
				(DateTime arg1, string arg2, string arg3, string arg4) => {
					Comp_Prescriptions.Add (new JsonItem { StartDate = arg1, Value = arg2, Guid = arg3 });
				});

			// The content of a completion record is ignored; one related record of any kind marks
			// the prescription completed.
			if (Comp_Prescriptions.Count > 0) {
				po.completed = true;
			}

			// Completed prescriptions skip the schedule lookup, so their schedule_obj stays as
			// deserialized.
			if (po.completed == false) {
				//now look for our schedule
				SortedJsonItem Prescription_Sched = new SortedJsonItem ();
				_model.JsonDataForTrackerByRelatedToGuid ("Prescription-Schedule", System.Guid.Parse (po.guid),
					(DateTime arg1, string arg2, string arg3, string arg4) => {
						Prescription_Sched.Add (new JsonItem { StartDate = arg1, Value = arg2, Guid = arg3 });
					});

				if (Prescription_Sched.Count > 0) {
					// With several schedule records the last element of the collection wins, e.g.
					// with three records the one at index 2.
					po.schedule_obj = JsonConvert.DeserializeObject<PrescriptionScheduleObject>(Prescription_Sched [Prescription_Sched.Count - 1].Value);
					po.schedule_obj.guid = Prescription_Sched [Prescription_Sched.Count - 1].Guid; 
				} else {
					po.schedule_obj = new PrescriptionScheduleObject ();
					// Gives an empty schedule rather than null when no schedule record exists.
					po.schedule_obj.schedule = new string[0] [];
				}
			}

			_prescription_objects.Add (po);

			return po;
		}

		void build_prescriptions()
		{

			updating = true;

			_prescriptions = new SortedJsonItem ();
			_prescription_objects = new List<PrescriptionObject> ();

			// Tomorrow is the end bound so records dated today fall inside the range.
			DateTime end_date = DateTime.Today.AddDays(1.0);
			DateTime start_date = _model.GetEarliestNumericDataDate (DateTime.Today.AddYears (-10)).ToLocalTime ();

			_model.JsonDataForTracker ("Prescription", start_date, end_date,
				(DateTime arg1, string arg2, string arg3) => {				
					_prescriptions.Add ( new JsonItem{ StartDate = arg1, Value = arg2,  Guid = arg3} );
				});

			// Order in _prescription_objects follows the order of _prescriptions, because each
			// call appends.
			foreach (JsonItem p in _prescriptions) {
				build_single_prescription (p);
			}

			updating = false;
		}

		public List<PrescriptionObject> Prescriptions
		{
			get {
				if (_prescription_objects == null) {
					build_prescriptions ();
				}
				return _prescription_objects;
			}
		}

		/// <summary>
		/// A null batches list means not yet loaded, and an empty list means loaded with no
		/// batches.
		/// </summary>
		public List<PrescriptionBatchObject> Batches(PrescriptionObject po)
		{
			if (po.batches != null) {
				return po.batches;
			}
			UpdateBatches (po);

			return po.batches;
		}

		public ImageItem GetImage(PrescriptionBatchObject pbo)
		{
			ImageItem image = _model.GetImageByGuid (pbo.label_image);
			if (image == null) {
				return null;
			}

			return image;
		}

		public void UpdateDoses(PrescriptionBatchObject pbo) {
			if (pbo == null) {
				return;
			}

			// Replacing the collection makes a repeat call reload the doses rather than append
			// duplicates.
			pbo.taken_doses = new SortedJsonItem ();
			_model.JsonDataForTrackerByRelatedToGuid ("Prescription-Dose", System.Guid.Parse (pbo.guid),
				(DateTime arg1, string arg2, string arg3, string arg4) => {
					pbo.taken_doses.Add ( new JsonItem{ StartDate = arg1, Value = arg2,  Guid = arg3} );
				});
		}

		public void UpdateBatches(PrescriptionObject po)
		{
			if (po == null || po.guid == null) {
				return;
			}
			// Each batch record is decoded, given its record Guid and date, marked completed when
			// a "Prescription-Batch-Complete" record exists, and then has its doses loaded.
			SortedJsonItem _prescription_batches = new SortedJsonItem ();

			_model.JsonDataForTrackerByRelatedToGuid ("Prescription-Batch", System.Guid.Parse (po.guid),
				(DateTime arg1, string arg2, string arg3, string arg4) => {
					_prescription_batches.Add ( new JsonItem{ StartDate = arg1, Value = arg2,  Guid = arg3} );
				});

			po.batches = new List<PrescriptionBatchObject> ();
			foreach (JsonItem b in _prescription_batches) {
				PrescriptionBatchObject pbo = JsonConvert.DeserializeObject<PrescriptionBatchObject> (b.Value);
				pbo.taken_doses = new SortedJsonItem ();
				pbo.guid = b.Guid;
				pbo.start_date = b.StartDate;

				SortedJsonItem Comp_Batches = new SortedJsonItem ();
				_model.JsonDataForTrackerByRelatedToGuid ("Prescription-Batch-Complete", System.Guid.Parse (pbo.guid),
					(DateTime arg1, string arg2, string arg3, string arg4) => {
						Comp_Batches.Add (new JsonItem { StartDate = arg1, Value = arg2, Guid = arg3 });
					});
		
				if (Comp_Batches.Count > 0) {
					pbo.completed = true;
				}

				UpdateDoses (pbo);

				po.batches.Add (pbo);
			}

		}


		/// <summary>
		/// When the cache is not built yet, the full build already includes this record, so it is
		/// searched for and a blank PrescriptionObject is returned if absent. Otherwise only this
		/// guid is queried and appended; with no matching record a blank object is returned, and
		/// with several the last one built is returned.
		/// </summary>
		public PrescriptionObject AddNewPrescription(Guid guid)
		{

			if (_prescription_objects == null) {
				build_prescriptions ();
				foreach (PrescriptionObject existing in _prescription_objects) {
					if (System.Guid.Parse (existing.guid) == guid) {
						return existing;
					}
				}
				return new PrescriptionObject ();
			}

			_prescriptions = new SortedJsonItem ();

			_model.JsonDataForTrackerByGuid ("Prescription", guid,
				(DateTime arg1, string arg2, string arg3) => {				
					_prescriptions.Add ( new JsonItem{ StartDate = arg1, Value = arg2,  Guid = arg3} );
				});

			PrescriptionObject po = new PrescriptionObject ();
			foreach (JsonItem p in _prescriptions) {
				po = build_single_prescription (p);
			}
			return po;
		}

		/// <summary>
		/// Batches are loaded lazily for each prescription of the requested type before their doses
		/// are counted.
		/// </summary>
		public int PrescriptionDosesForDay(string pr_type, DateTime start_date, DateTime end_date)
		{

			int count = 0;
			if (_prescription_objects == null) {
				build_prescriptions ();
			}

			foreach (PrescriptionObject po in _prescription_objects) {
				
				if (po.type == pr_type) {

					if (po.batches == null) {
						UpdateBatches (po);
					}

					foreach (PrescriptionBatchObject pbo in po.batches) {					
						foreach (JsonItem d in pbo.taken_doses) {
							// Both bounds are exclusive: with start 08:00 and end 20:00, doses at
							// 08:00 or 20:00 are not counted, while one at 08:01 is.
							if (d.StartDate > start_date && d.StartDate < end_date) {
								count++;
							}
						}
					}//batches
				}//type

			}//prescriptions

			return count;
		}

		/// <summary>
		/// Uses the same type match, lazy batch loading and exclusive date bounds as
		/// PrescriptionDosesForDay, but returns the matching dose items instead of their count.
		/// </summary>
		public List<JsonItem> PrescriptionDoseObjectsForTimeframe(string pr_type, DateTime start_date, DateTime end_date)
		{
			List<JsonItem> doses = new List<JsonItem> ();
			if (_prescription_objects == null) {	
				build_prescriptions ();				
			}

			foreach (PrescriptionObject po in _prescription_objects) {
				if (po.type == pr_type) {
					if (po.batches == null) {
						UpdateBatches (po);
					}

					foreach (PrescriptionBatchObject pbo in po.batches) {
					
						foreach (JsonItem d in pbo.taken_doses) {
							if (d.StartDate > start_date && d.StartDate < end_date) {
								doses.Add (d);
							}
						}
					}
				}
			}

			return doses;
		}

		public List<PrescriptionObject> PrescriptionsOfType(string pr_type)
		{
			List<PrescriptionObject> list_to_return = new List<PrescriptionObject> ();

			if (_prescription_objects == null) {
				build_prescriptions ();
			}

			foreach (PrescriptionObject po in _prescription_objects) {
				if (po.type == pr_type) {
					list_to_return.Add (po);
				}
			}

			return list_to_return;
		}


		/// <summary>
		/// Loads batches for every prescription it passes until a match is found, so a miss loads
		/// them all.
		/// </summary>
		public PrescriptionBatchObject GetBatchFromGuid(	string guid)
		{
			if (_prescription_objects == null) {
				build_prescriptions ();
			}

			foreach (PrescriptionObject po in _prescription_objects) {
				if (po.batches == null) {
					UpdateBatches (po);
				}

				if (po.batches != null) {
					foreach (PrescriptionBatchObject pbo in po.batches) {
						if (pbo.guid == guid) {
							return pbo;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Unlike the other lookups it neither builds the cache nor loads batches, so only
		/// prescriptions whose batches were already loaded are searched. Any exception, such as
		/// iterating before the cache exists, is logged and null is returned.
		/// </summary>
		public PrescriptionObject GetPrescriptionFromBatchGuid(	string guid)
		{
			try {
				if (updating == true) {
					return null;
				}

				foreach (PrescriptionObject po in _prescription_objects) {
					if (po.batches != null) {
						foreach (PrescriptionBatchObject pbo in po.batches) {
							if (pbo.guid.Equals (guid)) {
								return po;
							}
						}
					}
				}
			} catch (Exception e) {
				CommonApp.CurrentCommonApp.Log ("Cannot complete GetPrescriptionFromBatchGuid: ", e.Message);
			}

			return null;
		}
	}
}
