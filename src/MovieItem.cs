/*
 * Fills one video row from an ActivityVideo: title, summary, the period as "第N期" and the creation
 * date as yyyy-MM-dd.
 */
using UnityEngine;

public class MovieItem : MonoBehaviour
{
	//视频数据
	private ActivityVideo info;
	//描点图
	public UITexture photo;
	//标题
	public UILabel title;
	//简介
	public UILabel detail;
	//期数
	public UILabel period;
	//时间
	public UILabel time;
	//设置每期项数据
	public void SetInfo(ActivityVideo data){
		info=data;
		title.text=info.title;
		detail.text=info.detail;
		period.text="第"+info.period+"期";
		time.text = TimeUtil.GetDateTime ((long)info.createTime).ToString ("yyyy-MM-dd");
	}
}
