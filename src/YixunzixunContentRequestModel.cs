/*
 * Declares a result type that wraps rows of nested records with a description string and nullable
 * publishTime and zixunId.
 */
using System.Collections.Generic;
public class YixunzixunContentRequestModel : Model.ResultModel
{
	public List<YixunzixunContent> rows;
	public class YixunzixunContent{
		public long id;
		public string title;
		public string img;
		public string description;
		public long? publishTime;
		public long? zixunId;
	}
}
