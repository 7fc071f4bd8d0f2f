/*
 * Declares an order detail result, the Person record, results that wrap Person values, and the
 * Serachcity record with its list result. Three of the results each hold a single person field of
 * the same Person type, while PersonModel holds a list.
 */
using System.Collections.Generic;
using Model;

public class OrdersInfoModel:Model.ResultModel
{
	public int? state;
	public string sn;
	public float? amount;
	public float? pamount;
	public long? otime;
	public long? ptime;
	public long? rest;
	/// <summary>
	/// gt is the only non-nullable number here, so it reads 0 when unset.
	/// </summary>
	public int gt;
	public long? rid;
}
/// <summary>
/// MySpaceModel also embeds this record.
/// </summary>
public class Person
{
	public long id;
	public string name;
	public byte? sex;
	public string contact;
	public string place;
	public string speciality;
	public float? height;
	public float? weight;
	public long? birth;
	public string yiAge;
	public string img;
	public long? fansCount;
	public long? attentionCount;
}
public class PersonModel : ResultModel
{
	public List<Person> rows;
}
public class PersionAccountHttpPostModel:Model.ResultModel
{
	public Person person;
}
public class UploadHeadPhotoHttpPostModel:Model.ResultModel
{
	public Person person;
}	
public class EditHeadPhotoHttpPostModel:Model.ResultModel
{
	public Person person;
}	
public class Serachcity
{
	public long id;
	public long data_dic_id;
	public string code;
    public string name;
    public long parentid;
}
public class SearcityHttpGetModel:Model.ResultModel
{
	public List<Serachcity> rows;
}	
