using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 消息中心 ("MessageCenter/messageCenter"): the messages MessageController keeps, newest first,
/// one row each (title, content, time and the unread mark). A tap on a row reads the message
/// through ObletroTool.AppReadPushmessage, which opens its activity, course or order. Opened by
/// the message button of 我的 and by an order push (data isPush).
/// </summary>
public class MessageCenter : YXPage
{
    public GameObject messageGrid;
    public GameObject messageItemPrefab;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("消息中心");
        AddTopBarChild("TopBtnBack");

        foreach (Message message in MessageController.Instance().GetMessages())
        {
            GameObject item = NGUITools.AddChild(messageGrid, messageItemPrefab);
            item.transform.FindChild("title").GetComponent<UILabel>().text = message.title;
            item.transform.FindChild("content").GetComponent<UILabel>().text = message.content;
            if (message.time != null)
            {
                item.transform.FindChild("time").GetComponent<UILabel>().text = TimeUtil.GetDateTime(message.time.Value).ToString("yyyy-MM-dd HH:mm");
            }
            GameObject unread = item.transform.FindChild("unread").gameObject;
            unread.SetActive(message.androidIsRead != 1);
            // 每一行记住自己的消息
            Message itemMessage = message;
            UIEventListener.Get(item).onClick = delegate(GameObject go)
            {
                SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
                ObletroTool.AppReadPushmessage(itemMessage.type + "," + itemMessage.relationId + "," + itemMessage.id);
                unread.SetActive(false);
            };
        }
        messageGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// 我的 fetches the messages again on the way back, so its unread mark follows.
    /// </summary>
    public override List<string> BeforeClose()
    {
        return new List<string>() { "message" };
    }
}
