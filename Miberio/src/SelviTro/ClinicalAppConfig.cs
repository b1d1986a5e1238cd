/*
 * Holds app configuration as dashboard, menu, schedule and channel arrays plus settings, with
 * getters that hand out lists instead of possibly null arrays.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelviTro
{
    public class ClinicalAppConfig
    {
        public ClinicalAppConfigDashboard[] dashboard { get; set; }
        public ClinicalAppConfigMenuItems[] menuitems { get; set; }
        public ClinicalAppConfigSettings settings { get; set; }
        public ClincalAppConfigSchedule[] schedule { get; set; }
        public string[] channels { get; set; }

        /// <summary>
        /// Returns an empty list when the array is null, otherwise a new List copied from it, so
        /// editing the result leaves the array unchanged. The other Get methods follow the same
        /// rule.
        /// </summary>
        public List<string> GetChannels()
        {
            if (channels == null)
            {
                return new List<string>();
            }
            return channels.ToList();
        }

        public List<ClinicalAppConfigMenuItems> GetMenuItems ()
		{
            if (menuitems==null)
            {
                return new List<ClinicalAppConfigMenuItems>();
            }
            return menuitems.ToList();
		}

        public List<ClinicalAppConfigDashboard> GetDashboardItems()
        {
            if (dashboard == null)
            {
                return new List<ClinicalAppConfigDashboard>();
            }
            return dashboard.ToList();
        }

        public List<ClincalAppConfigSchedule> GetScheduleItems()
        {
            if (schedule == null)
            {
                return new List<ClincalAppConfigSchedule>();
            }
            return schedule.ToList();
        }
    }    
}
