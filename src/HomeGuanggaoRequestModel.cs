/*
 * Declares a result type that holds rows of nested id, img and position items.
 */
using System.Collections.Generic;
public class HomeGuanggaoRequestModel : Model.ResultModel
{
	public List<HomeGuanggaoItem> rows;
	public class HomeGuanggaoItem{
		public long id;
		public string img;
		public int position;
	}
}
