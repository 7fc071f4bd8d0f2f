/*
 * Declares a result type whose nested SearchOneData rows mix numeric and text fields, nearly all
 * of them nullable.
 */
using System.Collections.Generic;
public class SearchRequestModel : Model.ResultModel
{
	public List<SearchOneData> rows;
	public class SearchOneData{
		public long? id;
        /// <summary>
        /// latlng is a single string, so using it as a coordinate needs parsing, unlike the double
        /// pairs in other records.
        /// </summary>
        public string latlng;
        public string address;
		public string name;
		public string orgName;
		public int? priceInt;
		public double? dist;
		public string duration;
		public string contact;
		public string img;
		public long? click;
		public int? vip;
		public int? pre;
		public int? star;
		public int? cpre;
        /// <summary>
        /// start_time and end_time use snake_case, while the rest of the fields use camelCase.
        /// </summary>
        public long? start_time;
        public long? end_time;
		public int? cstar;
		/// <summary>
		/// price is a string and priceInt is int?; they are separate fields.
		/// </summary>
		public string price;
		public int? newsCount;
		public int? videoCount;
		public int? phase;
		public int? rest;
		public float? oldAmount;
		public float? amount;
		public int? discountType;
		public float? discount;
		public string current;
	}
}
