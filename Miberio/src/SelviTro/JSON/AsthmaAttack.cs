/*
 * Defines small value structs for JSON payloads, most holding one bool flag, plus attack details,
 * a labelled reward and a ten-day adherence figure; unset fields read false, zero or null.
 */
using System;

namespace SelviTro.JSON
{
    public struct AsthmaAttack
    {
        public int hospitalised;
        public int trigger;
        public int break_routine;
    }

    public struct AsthmaColdFluVirus
    {
        public bool asthma_cold_flu_virus;
    }

    public struct AsthmaEpipen
    {
        public bool usedEpipen;
    }

    public struct AsthmaPhysio
    {
        public bool completedPhysio;
    }

    public struct MissedSchoolWork
    {
        public bool missed_school_work;
    }

    public struct RespiratoryQuickSurvey
    {
        public bool daily_survey_completed;
    }

    public struct AsthmaQuickSurvey
    {
        public bool daily_survey_completed;
    }

    public struct CarePlanReviewed
    {
        public bool care_plan_reviewed;
    }

    /// <summary>
    /// Pairs a label string with an int value; the String field is why System is imported.
    /// </summary>
    public struct RewardItem
    {
        public String label;
        public int value;
    }

    /// <summary>
    /// percent_adherence is an int, so fractional percentages are not held.
    /// </summary>
    public struct TenDayAdherenceData
    {
        public int percent_adherence;
    }
}
