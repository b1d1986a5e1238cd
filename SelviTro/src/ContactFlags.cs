/*
 * Defines bit flags for contact and treatment events held in a ulong, and a table that turns text
 * labels into those bits. Each of nine roles gets three consecutive bits, one per contact mode
 * (Ph, Home, Sur), filling bits 0 to 26. Three further flags, for antibiotic, steroid and
 * hospital, sit at bits 28 to 30. A label such as "GP/Home" is looked up in the table to get its
 * single bit. The three per-mode masks let a combined value be tested for any contact of one mode,
 * whatever the role.
 */
using System.Collections.Generic;

using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using DalderioCommon.DataModelObjects;

namespace SelviTro
{
    /// <summary>
    /// Holds only constants and a static table and has no instance members, so it never needs
    /// constructing.
    /// </summary>
    public sealed class ContactFlags 
    {
        /// <summary>
        /// Maps each "Role/Mode" label to its single bit. All 27 role-mode bits have a label, but
        /// the antibiotic, steroid and hospital flags have none. Keys use the default
        /// case-sensitive string comparer, so "gp/ph" is not found, and the space in "Hosp
        /// Nurse/Ph" must match exactly. A repeated key would throw while the type initializes.
        /// Using the constants declared below is fine because consts are fixed at compile time.
        /// </summary>
        public static readonly Dictionary<string, ulong> mapping = new Dictionary<string, ulong>
        {
            {"GP/Ph", GRAPH_DATA_FLAGS_GP_PH},
            {"GP/Home", GRAPH_DATA_FLAGS_GP_HOME},
            {"GP/Sur", GRAPH_DATA_FLAGS_GP_SUR},
            {"Nurse/Ph", GRAPH_DATA_FLAGS_NURSE_PH},
            {"Nurse/Home", GRAPH_DATA_FLAGS_NURSE_HOME},
            {"Nurse/Sur", GRAPH_DATA_FLAGS_NURSE_SUR},

            {"Para/Ph", GRAPH_DATA_FLAGS_PARA_PH},
            {"Para/Home", GRAPH_DATA_FLAGS_PARA_HOME},
            {"Para/Sur", GRAPH_DATA_FLAGS_PARA_SUR},

            {"Hosp Nurse/Ph", GRAPH_DATA_FLAGS_HOSP_NURSE_PH},
            {"Hosp Nurse/Home", GRAPH_DATA_FLAGS_HOSP_NURSE_HOME},
            {"Hosp Nurse/Sur", GRAPH_DATA_FLAGS_HOSP_NURSE_SUR},

            {"Doc/Ph", GRAPH_DATA_FLAGS_DOC_PH},
            {"Doc/Home", GRAPH_DATA_FLAGS_DOC_HOME},
            {"Doc/Sur", GRAPH_DATA_FLAGS_DOC_SUR},

            {"Emg Doc/Ph", GRAPH_DATA_FLAGS_EMG_DOC_PH},
            {"Emg Doc/Home", GRAPH_DATA_FLAGS_EMG_DOC_HOME},
            {"Emg Doc/Sur", GRAPH_DATA_FLAGS_EMG_DOC_SUR},

            {"Soc/Ph", GRAPH_DATA_FLAGS_SOC_PH},
            {"Soc/Home", GRAPH_DATA_FLAGS_SOC_HOME},
            {"Soc/Sur", GRAPH_DATA_FLAGS_SOC_SUR},

            {"Psych/Ph", GRAPH_DATA_FLAGS_PSYCH_PH},
            {"Psych/Home", GRAPH_DATA_FLAGS_PSYCH_HOME},
            {"Psych/Sur", GRAPH_DATA_FLAGS_PSYCH_SUR},

            {"Physio/Ph", GRAPH_DATA_FLAGS_PHYSIO_PH},
            {"Physio/Home", GRAPH_DATA_FLAGS_PHYSIO_HOME},
            {"Physio/Sur", GRAPH_DATA_FLAGS_PHYSIO_SUR},
        };

        /// <summary>
        /// These event flags use bits 28, 29 and 30 and leave bit 27 (0x08000000) unused, so none
        /// overlaps a role-mode bit and all can be ORed into the same value.
        /// </summary>
        public const ulong GRAPH_DATA_FLAGS_ANTIBIOTIC     = 0x10000000;
        public const ulong GRAPH_DATA_FLAGS_STEROID        = 0x20000000;
        public const ulong GRAPH_DATA_FLAGS_HOSPITAL       = 0x40000000;

        /// <summary>
        /// Role-mode bits come in triples (Ph, Home, Sur), each role starting three bits above the
        /// previous one: GP uses bits 0-2, Nurse 3-5, and so on up to Physio at 24-26.
        /// </summary>
        public const ulong GRAPH_DATA_FLAGS_GP_PH          = 0x00000001;
        public const ulong GRAPH_DATA_FLAGS_GP_HOME        = 0x00000002;
        public const ulong GRAPH_DATA_FLAGS_GP_SUR         = 0x00000004;
        public const ulong GRAPH_DATA_FLAGS_NURSE_PH       = 0x00000008;
        public const ulong GRAPH_DATA_FLAGS_NURSE_HOME     = 0x00000010;
        public const ulong GRAPH_DATA_FLAGS_NURSE_SUR      = 0x00000020;

        public const ulong GRAPH_DATA_FLAGS_PARA_PH        = 0x00000040;
        public const ulong GRAPH_DATA_FLAGS_PARA_HOME      = 0x00000080;
        public const ulong GRAPH_DATA_FLAGS_PARA_SUR       = 0x00000100;

        public const ulong GRAPH_DATA_FLAGS_HOSP_NURSE_PH   = 0x00000200;
        public const ulong GRAPH_DATA_FLAGS_HOSP_NURSE_HOME = 0x00000400;
        public const ulong GRAPH_DATA_FLAGS_HOSP_NURSE_SUR  = 0x00000800;

        public const ulong GRAPH_DATA_FLAGS_DOC_PH         = 0x00001000;
        public const ulong GRAPH_DATA_FLAGS_DOC_HOME       = 0x00002000;
        public const ulong GRAPH_DATA_FLAGS_DOC_SUR        = 0x00004000;

        public const ulong GRAPH_DATA_FLAGS_EMG_DOC_PH     = 0x00008000;
        public const ulong GRAPH_DATA_FLAGS_EMG_DOC_HOME   = 0x00010000;
        public const ulong GRAPH_DATA_FLAGS_EMG_DOC_SUR    = 0x00020000;

        public const ulong GRAPH_DATA_FLAGS_SOC_PH         = 0x00040000;
        public const ulong GRAPH_DATA_FLAGS_SOC_HOME       = 0x00080000;
        public const ulong GRAPH_DATA_FLAGS_SOC_SUR        = 0x00100000;

        public const ulong GRAPH_DATA_FLAGS_PSYCH_PH       = 0x00200000;
        public const ulong GRAPH_DATA_FLAGS_PSYCH_HOME     = 0x00400000;
        public const ulong GRAPH_DATA_FLAGS_PSYCH_SUR      = 0x00800000;

        public const ulong GRAPH_DATA_FLAGS_PHYSIO_PH       = 0x01000000;
        public const ulong GRAPH_DATA_FLAGS_PHYSIO_HOME     = 0x02000000;
        public const ulong GRAPH_DATA_FLAGS_PHYSIO_SUR      = 0x04000000;

        /// <summary>
        /// OR of the nine Ph bits, the lowest bit of each triple:
        /// 0x1|0x8|0x40|0x200|0x1000|0x8000|0x40000|0x200000|0x1000000 = 0x01249249. ANDing a
        /// combined value with this gives nonzero when any phone contact bit is set.
        /// </summary>
        public const ulong GRAPH_DATA_FLAGS_PH             = (GRAPH_DATA_FLAGS_GP_PH  | 
                                                              GRAPH_DATA_FLAGS_NURSE_PH | 
                                                              GRAPH_DATA_FLAGS_DOC_PH | 
                                                              GRAPH_DATA_FLAGS_EMG_DOC_PH | 
                                                              GRAPH_DATA_FLAGS_PARA_PH | 
                                                              GRAPH_DATA_FLAGS_SOC_PH | 
                                                              GRAPH_DATA_FLAGS_PSYCH_PH | 
                                                              GRAPH_DATA_FLAGS_PHYSIO_PH | 
                                                              GRAPH_DATA_FLAGS_HOSP_NURSE_PH);

        /// <summary>
        /// Uses the top bit of each triple, which is the Ph mask shifted left by two: 0x04924924.
        /// </summary>
        public const ulong GRAPH_DATA_FLAGS_SUR            = (GRAPH_DATA_FLAGS_GP_SUR | 
                                                              GRAPH_DATA_FLAGS_NURSE_SUR | 
                                                              GRAPH_DATA_FLAGS_DOC_SUR | 
                                                              GRAPH_DATA_FLAGS_HOSP_NURSE_SUR | 
                                                              GRAPH_DATA_FLAGS_EMG_DOC_SUR | 
                                                              GRAPH_DATA_FLAGS_PARA_SUR | 
                                                              GRAPH_DATA_FLAGS_SOC_SUR | 
                                                              GRAPH_DATA_FLAGS_PSYCH_SUR | 
                                                              GRAPH_DATA_FLAGS_PHYSIO_SUR);

        /// <summary>
        /// Uses the middle bit of each triple, the Ph mask shifted left by one: 0x02492492. The
        /// three masks are disjoint and together cover bits 0 to 26.
        /// </summary>
        public const ulong GRAPH_DATA_FLAGS_HOME           = (GRAPH_DATA_FLAGS_GP_HOME | 
                                                              GRAPH_DATA_FLAGS_NURSE_HOME | 
                                                              GRAPH_DATA_FLAGS_DOC_HOME | 
                                                              GRAPH_DATA_FLAGS_HOSP_NURSE_HOME | 
                                                              GRAPH_DATA_FLAGS_EMG_DOC_HOME | 
                                                              GRAPH_DATA_FLAGS_PARA_HOME | 
                                                              GRAPH_DATA_FLAGS_SOC_HOME | 
                                                              GRAPH_DATA_FLAGS_PSYCH_HOME | 
                                                              GRAPH_DATA_FLAGS_PHYSIO_HOME);
    }
}
