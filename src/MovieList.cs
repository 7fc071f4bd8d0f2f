/*
 * A UIList subclass that works out how many video rows fit on screen and when to load more. It
 * binds each row to its MovieItem and to the parent's VideoItemClick.
 */
using UnityEngine;

public class MovieList : UIList
{   
    //视屏数据
    private ActivityVideo info;
    //"把字集顶部距离，屏幕高度-341（旧的，已改）=398（新的）与底部导航栏64+64=128之差"
    public float posy = 739f;
    //父类获取显示屏幕多少行预制体
    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageInfo = this.gameObject.transform.parent.parent.parent.GetComponent<YXPageInfo>();
        //数组框竖直方向坐标
        float viewPanelPosy =panel.transform.localPosition.y;

        //可显示范围高度
        float showHeight = FrameConst.screenHeight - posy- pageInfo.bottombarHeight;

        //预制体容量为   945/170=5.55 -1=5（面板底部可以露出一个项目体）
        int cout= (int)showHeight / (oneItemHeight + oneItemVDistance);

        // A leftover of more than 15 units adds one partly visible row. For example, 945 high with
        // 170-unit rows gives 5 rows with 95 left over, so 6.
        if(Mathf.Abs(showHeight - cout* (oneItemHeight + oneItemVDistance))>15){

            cout+=1;
        }

        return cout;
    }
    //父类条件方法
    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // More data is loaded when the rows after the first visible row drop below half of
        // searchRows.
        return requestDatas.Count - 1 - screenShowStartIndex * lineItemCount < searchRows / 2;
    }

    //(3)数据初始化
    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        info=(ActivityVideo)data;
        itemFrefab.GetComponent<MovieItem>().SetInfo(info);
		// The row's parent receives the title and path that its click handler uses.
		itemFrefab.transform.parent.GetComponent<VideoItemClick>().SetUrl(info.title,info.path);
		
    }
}
