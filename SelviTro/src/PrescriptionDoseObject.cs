/*
 * A dose record holding one public flag, shaken.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using DalderioCommon.DataModelObjects;

namespace SelviTro
{
    public class PrescriptionDoseObject
    {
        public bool shaken;
    }
}
