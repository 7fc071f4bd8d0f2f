/*
 * Declares many small result types and their records. Each result type derives from ResultModel,
 * found through the using Model directive, and most wrap a rows or list field of a nested or
 * sibling record. Several classes further down are indented as if nested but sit at the top level
 * of the global namespace. MySpaceModel reuses records declared in other files.
 */
using System.Collections.Generic;
using Model;


public class MianfeitiyanModel:ResultModel
{
    public List<Mianfeitiyan> rows;
    /// <summary>
    /// Coordinates are non-nullable doubles, so an unset position reads 0, 0; startTime, endTime
    /// and click are non-nullable longs as well.
    /// </summary>
    public class Mianfeitiyan{
        public long id;
        public string title;
        public string img;
        public int? labelStar;
        public long startTime;
        public long endTime;
        public long click;
        public double longitude;
        /// <summary>
        /// Latitude is a double, like longitude, so it holds fractional values.
        /// </summary>
        public double latitude;
        public string orgName;
        public int? labelVip;
    }
}


public class UpLoadPicModle : ResultModel
{
    public string ImgUrl;
}

/// <summary>
/// Every number here is nullable except personId, which reads 0 when unset.
/// </summary>
public class Activity_XuanshouXiangqinModel : ResultModel
{
    public string img;
    public string name;
    public string phase;
    public long? voteCount;
    public int? sex;
    ///** 报名时间 */
    public long? regDate;
    // 年龄
    public long? age;
    public int? vote;
    public string aname;
    public long personId;
}

public class Activity_XuanshouZuopinListModel : ResultModel
{
    public List<Zuopin> rows;

    /// <summary>
    /// This type is separate from each Zuopin's own type field; nothing in these classes links the
    /// two.
    /// </summary>
    public int? type;


    public class Zuopin
    {
        public int? type;
        public string title;
        public long? click;
        public string content;
        public string name;
        public string img;
        /// <summary>
        /// id and pid are nullable ints here, where most other ids in these models are long.
        /// </summary>
        public int? id;
        public int? pid;
        public string contents;
    }
}
/// 银行列表构造
public class BankListModel:ResultModel
{
    /// <summary>
    /// pin is a nullable int; GotoQianbaoModel carries a field with the same name and type.
    /// </summary>
    public int? pin;
    public List<Bank> rows;
}
/// <summary>
/// Record held in BankListModel.rows; its id is nullable.
/// </summary>
public class Bank
{
    public int? id;
    public string name;
}
/// <summary>账户余额构造
/// </summary>
public class QianbaoInfoModel : ResultModel
{
	public string img;
	/// <summary>
	/// balance is float?, while ZhangdanListModel amounts are double?, so assigning from a double
	/// needs an explicit cast.
	/// </summary>
	public float? balance;
	public string phone;
    public int? cash;
}

public class ZhangdanListModel : ResultModel
{
    public double? invest;
    public List<Zhangdan> rows;
    /// <summary>
    /// Each entry keeps every number nullable, including time and state.
    /// </summary>
    public class  Zhangdan
    {
        public long? pid;
        public double? amount;
        public long? oid;
        public int? type;
        public long? time;
        public string op;
        public string plat;
        public int? state;
        public string title;
    }
}
public class GotoQianbaoModel : ResultModel
{
    public int? pin;
	public string phone;
}

public class BindCardListModel : ResultModel
{
	public List<CardInfo> rows;
	public class CardInfo
	{
		public string cname;
		public string cno;
	}
}
public class OrdersRefundModel : ResultModel
{
    public int? state;
}


	/// <summary>
	/// Declared at the top level despite the indentation, like the classes that follow it.
	/// </summary>
	public class PursePayModel : ResultModel
	{
            public string sn;
	}
   
    public class UPayModel : ResultModel
    {
        public string tradeNo;
    }

	//	时间充值历史记录构造
	public class MyConsumeModel:Model.ResultModel
	{
		/// <summary>
		/// This list is named list, not rows, and next is a plain int that reads 0 when unset.
		/// </summary>
		public List<MyConsumeInfo> list;
		public int next;
	}
	// 消费历史的单个记录构造
	public class MyConsumeInfo
	{
		public long? activityId;
		/// <summary>
		/// id is non-nullable, while activityId and relationId may be null.
		/// </summary>
		public long id;
		//账单Id
		public long? relationId;
        ///** 受方类型 (1-机构 2-活动 3-课程 4-机构课程 5-体验课程 10 我要入驻保险 11 我要入住文具)*/
        public int? goodsType;
        //机构名称
        public string orgName;
        //订单状态
        public long state;
        //交易流水号
        public string sn;
        //消费金额
        public float? amount;
        //受客名
        public string name;
        //图片地址
        public string img;
        //订单时间
        public long? orderTime;
	}


    /// <summary>
    /// step and last reuse MyIndexModel's nested types, so any change to those classes also changes
    /// this one.
    /// </summary>
    public class MySpaceModel : ResultModel
    {

        public MyIndexModel.StudyTimeInfo step;
        public MyIndexModel.WeekRank last;
        public Person person;
        public List<Organization> rowsOrg;
        public List<ActivityList> rowsOA;
        public List<RowsAct> rowsAct;
        public List<CourseBrief> rowsCB;
        public List<PersonPhoto> rowsPhoto;
        public bool isAtt;
    }


    /// <summary>
    /// Has the same id, title and img shape as ActivityHashMap but is a separate type, so the two
    /// cannot be used in place of each other.
    /// </summary>
    public class RowsAct
    {
        public long id;
        public string title;
        public string img;
    }


    public class MessageModel : ResultModel
    {
        public List<Message> rows;
    }
    /// <summary>
    /// androidIsRead and iosIsRead are separate nullable ints, so each can stay unset on its own.
    /// </summary>
    public class Message
    {
        public long id;
        public long personId;
        public string title;
        public string content;
        public long? type;
        public long? relationId;
        public long? senderId;
        public long? senderType;
        public long? time;
        public int? groupName;
        public int? androidIsRead;
        public int? iosIsRead;
    }
