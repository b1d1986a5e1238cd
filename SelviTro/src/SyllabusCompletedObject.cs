/*
 * Records a completed syllabus by guid and integer id, plus a quiz flag.
 */
using DalderioCommon.DataModelObjects;
using SelviTro.Storage;
using Newtonsoft.Json;

namespace SelviTro
{
	public class SyllabusCompletedObject
	{
		public string guid;
		public int syllabus_id;
		public bool quiz;
	}
}
