/*
 * Declares a result type that holds rows of nested entries. Every numeric field in them is
 * nullable, so unset ones stay null.
 */
using System.Collections.Generic;
public class LoopPicForHomePageRequestModel : Model.ResultModel
{
	public List<LoopPic> rows;
	public class LoopPic{
		public long? id;
		public long? informationId;
		public string title;
		public string img;
		public long? publishTime;
		public int? sort;
		public long? relationId;
        public int? type;
        public string url;
	}
}
