/*
 * Passes a tapped push message's combined type, relation and message id string to
 * ObletroTool.ReadPushmessage.
 */
using UnityEngine;

public class PushMessage : MonoBehaviour {

	public void PushmessageClicked (string strType_relationId_messageId)
	{
        ObletroTool.ReadPushmessage(strType_relationId_messageId);
	}


}
