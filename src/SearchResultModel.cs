/*
 * Declares three result types, each wrapping rows of one record class: ACHttpModel, CBHttpModel or
 * ORHttpModel. All three records carry a non-nullable id and nullable double coordinates.
 * ORHttpModel repeats Organization's snake_case fields but has a nullable grade_ave where
 * Organization has a float gradeAve. It leaves out Organization's other camelCase fields.
 */
using System.Collections.Generic;

public class ACSearchRequestModel : Model.ResultModel
{
    public List<ACHttpModel> rows;
}

public class CBRequesthModel : Model.ResultModel
{
    public List<CBHttpModel> rows;
}
public class ORRequesthModel : Model.ResultModel
{
	public List<ORHttpModel> rows;
}
public class ACHttpModel
{
	public long id;
	public long? organization_id;
	public string organizationName;
	public string onceDuration;
	public string name;
	public string addr;
	public string content;
	public string img;
	public string imgs;
	public double? longitude;
	public double? latitude;
}	
/// <summary>
/// Shares most of ACHttpModel's fields and adds price, duration and totalPrice.
/// </summary>
public class CBHttpModel
{
	public string organizationName;
	public long id;
	public long? organization_id;
	public string name;
	public string img;
	public string imgs;
	public string content;
	public string onceDuration;
	/// <summary>
	/// price, duration and totalPrice are strings, so any numeric use needs parsing.
	/// </summary>
	public string price;
	public string duration;
	public string totalPrice;
	public string addr;
	public double? longitude;
	public double? latitude;
}	
public class ORHttpModel
{
	public long id;
	public string instruduction;
	public string brief;
	public string contact;
	public int? status;
	public long? parentId;
	public double? longitude;
	public double? latitude;
	public string teacher_instruduction;
	public string honour_instruduction;
	public string addr;
	public int? province;
	public int? city;
	public int? region;
	public string name;
	public string img;
	public string imgs;
	public int? collect_count;
	public float? grade_score;
	public int? grade_count;
	public float? grade_ave;
	public string age_group;
	public string acq_type;
	public string keyword;
	public string profession_id;
	public int? min_age;
	public int? max_age;
}	
