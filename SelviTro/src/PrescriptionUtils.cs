using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SelviTro
{
 /* utilities relating to prescriptions */
 public static class PrescriptionUtils
 {
  /* get a schedule for a given batch */
  public static List<PrescriptionAlarm>
  ScheduleForBatch(DataModelBase model, Guid batch_guid)
  {
   Event e = model.GetEventByGuid(batch_guid.ToString());
   // Null if the batch is unknown or has no related prescription; an empty list if it has no
   // readable schedules.
   if (e == null || e.RelatedToGuid == null)
    return null;
   // we assume at most one
   List<PrescriptionAlarm> sched = new List<PrescriptionAlarm>();
   model.JsonDataForTrackerByRelatedToGuid("Prescription-Schedule", Guid.Parse(e.RelatedToGuid), delegate (DateTime arg1, string arg2, string arg3)
   {
    try
    {
     PrescriptionScheduleObject sched_data = JsonConvert.DeserializeObject<PrescriptionScheduleObject>(arg2);
     foreach (string[] item in sched_data.schedule)
     {
      // Field 3 holds "HH:MM", e.g. "08:30" gives hour 8, minute 30.
      string[] time = item[3].Split(':');
      ushort hour = Convert.ToUInt16(time[0]);
      ushort minute = Convert.ToUInt16(time[1]);
      /* we use every day mask. could actually filter by matching dates */
      sched.Add(new PrescriptionAlarm() { DayMask = 0xFF, Hour = hour, Minute = minute });
     }
    }
    catch { }
   });
   return sched;
  }

 }

}
