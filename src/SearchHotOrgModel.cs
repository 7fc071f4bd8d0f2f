/*
 * Declares a result type whose nested SearchOneData rows mirror Organization in camelCase, with
 * every number nullable except click. SearchRequestModel also nests a SearchOneData, so code
 * outside either class must qualify the name with its container.
 */
using System.Collections.Generic;
public class SearchHotOrgModel : Model.ResultModel
{
	public List<SearchOneData> rows;
	public class SearchOneData{
		public long? id;
		public string instruduction;
		public string brief;
		public string contact;
		public byte? status;
		/// <summary>
		/// parentid is all lower-case, unlike Organization.parentId.
		/// </summary>
		public long? parentid;
		public double? longitude;
		public double? latitude;
		public string teacherInstruduction;
		public string honourInstruduction;
		public string addr;
		public int? province;
		public int? city;
		public int? region;
		public string name;
		public string img;
		public string imgs;
		public int? collectCount;
		public float? gradeScore;
		public int? gradeCount;
		public float? gradeAve;
		public string ageGroup;
		public string acqType;
		public string keyword;
		public string professionId;
		public int? minAge;
		public int? maxAge;
		public string lastIndexTime;
		/// <summary>
		/// labelVip is byte? here but a plain byte in Organization.
		/// </summary>
		public byte? labelVip;
		public int? countPre;
		public int? countStar;
		public long click;
	}
}
