/*
 * Shows the pictures in UIPhoto.PhotoList one at a time, starting at index. Start binds tap, press
 * and drag on the viewer's own object. Drags add up horizontal movement in dragX, and the release
 * turns it into a page change. Every page change goes through Show, which clamps the index,
 * updates the page label, downloads the picture and reports the index.
 */
using UnityEngine;

/// <summary>
/// 大图查看器 (YXFrame.PhotoGroundPrefab): 从 index 开始显示 UIPhoto.PhotoList 中的图片,
/// 左右滑动翻到下一张 / 上一张, 点击关闭; 每显示一张图片就以它的下标调用 _ShowPhotoCallBack.
/// </summary>
public class PhotoGround : MonoBehaviour
{
    public delegate void ShowPhotoCallBack(int index);

    [HideInInspector]
    public ShowPhotoCallBack _ShowPhotoCallBack;

    //当前显示的下标
    [HideInInspector]
    public int index;

    //显示图片的贴图，为空时取子物体中的 UITexture
    public UITexture photo;
    //页码 "当前/总数"，可为空
    public UILabel pageLabel;

    //滑动超过该距离才翻页
    private const float swipeDistance = 80f;
    private float dragX;

    void Start()
    {
        if (photo == null)
        {
            photo = GetComponentInChildren<UITexture>();
        }
        UIEventListener listener = UIEventListener.Get(gameObject);
        listener.onClick = Click;
        listener.onPress = Press;
        listener.onDrag = Drag;
        Show(index);
    }

    //显示第 i 张图片
    public void Show(int i)
    {
        if (UIPhoto.PhotoList == null || UIPhoto.PhotoList.Count == 0)
        {
            return;
        }
        // With 5 pictures, Show(7) shows the fifth picture and sets index to 4.
        index = Mathf.Clamp(i, 0, UIPhoto.PhotoList.Count - 1);
        if (pageLabel != null)
        {
            pageLabel.text = (index + 1) + "/" + UIPhoto.PhotoList.Count;
        }
        if (photo != null)
        {
            // Clearing the texture first keeps the old picture from showing while the new one
            // downloads.
            photo.mainTexture = null;
            StartCoroutine(DownLoadPic.GetImg(UIPhoto.PhotoList[index], photo));
        }
        if (_ShowPhotoCallBack != null)
        {
            _ShowPhotoCallBack(index);
        }
    }

    void Click(GameObject go)
    {
        YXFrame.Instanse().HidePhotoGround();
    }

    void Press(GameObject go, bool pressed)
    {
        // A release after dragging a total of -100 passes the -80 threshold and moves to the next
        // picture.
        if (!pressed)
        {
            // 向左滑看下一张，向右滑看上一张
            if (dragX <= -swipeDistance && index < UIPhoto.PhotoList.Count - 1)
            {
                Show(index + 1);
            }
            else if (dragX >= swipeDistance && index > 0)
            {
                Show(index - 1);
            }
        }
        // Resetting dragX on press and on release makes each gesture count its drag from zero.
        dragX = 0;
    }

    void Drag(GameObject go, Vector2 delta)
    {
        dragX += delta.x;
    }
}
