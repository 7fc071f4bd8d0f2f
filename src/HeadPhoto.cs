using UnityEngine;

/// <summary>
/// 头像 on an avatar UITexture: init shows the signed-in person's face (UserAccountInformation.faceImg),
/// the texture already downloaded if there is one, else it downloads the picture.
/// </summary>
public class HeadPhoto : MonoBehaviour
{
    public void init()
    {
        UITexture texture = GetComponent<UITexture>();
        if (texture == null || string.IsNullOrEmpty(UserAccountInformation.faceImg))
        {
            return;
        }

        if (UserAccountInformation.faceTexture != null)
        {
            texture.mainTexture = UserAccountInformation.faceTexture;
        }
        else
        {
            StartCoroutine(DownLoadPic.GetImg(UserAccountInformation.faceImg, texture));
        }
    }
}
