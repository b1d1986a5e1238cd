/*
 * Builds alarm times for a batch event from the schedule JSON linked to it, with one alarm per
 * schedule slot.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace SelviTro
{
    public static class PrescriptionUtils
    {
        public static List<PrescriptionAlarm> ScheduleForBatch(DataModelBase model, Guid batch_guid)
        {
            Event batch = model.GetEventByGuid(batch_guid.ToString());
            // Null, rather than an empty list, means the batch or its link is missing; a link that
            // is not a valid guid makes Guid.Parse throw below.
            if ( batch == null || batch.RelatedToGuid == null)
            {
                return null;
            }

            var alarms = new List<PrescriptionAlarm>();

            // Find the schedule
            model.JsonDataForTrackerByRelatedToGuid("Prescription-Schedule", Guid.Parse(batch.RelatedToGuid), (c, v, s, g) =>
            {
                try
                {
                    PrescriptionScheduleObject sched = JsonConvert.DeserializeObject<PrescriptionScheduleObject>(v);
                    foreach (var slot in sched.schedule)
                    {
                        // The fourth slot element is read as hour:minute text, so "08:30" gives
                        // Hour 8 and Minute 30. Any parse error skips the rest of that schedule
                        // but keeps the alarms already added.
                        string[] t = slot[3].Split(':');
                        ushort hour = Convert.ToUInt16(t[0]);
                        ushort min = Convert.ToUInt16(t[1]);

                        alarms.Add(new PrescriptionAlarm()
                        {
                            DayMask = 0xFF,
                            Hour = hour,
                            Minute = min
                        });
                    }
                }
                catch
                {
                }
            });
            return alarms;
        }
    }
}
