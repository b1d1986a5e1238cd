/*
 * Schedule text tied to a syllabus and a relationship; here syllabus_id is a string, not an int.
 */
using DalderioCommon.DataModelObjects;
using SelviTro.Storage;
using Newtonsoft.Json;

namespace SelviTro
{
	public class SyllabusScheduleObject
	{
		public string schedule;
		public string syllabus_name;
		public string syllabus_id;
		public string relationship_id;
	}
}
