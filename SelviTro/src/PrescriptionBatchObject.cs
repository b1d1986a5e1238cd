/*
 * A batch of doses held in public fields: label image, total dose count, taken doses, start date,
 * note, guid and a completed flag.
 */
using System;

using DalderioCommon.DataModelObjects;
using SelviTro.Storage;

namespace SelviTro
{
    public class PrescriptionBatchObject
    {
        public String label_image;
        public int total_doses;
        public SortedJsonItem taken_doses;
        public DateTime start_date;
        public String batch_note;
        public String guid;
        public bool completed;
    }
}
