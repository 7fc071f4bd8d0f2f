/*
 * Keeps the last-awakened instance in a static accessor and plays UI sound clips through one
 * AudioSource. Only the Button type assigns a clip and plays it; other MusicType values do
 * nothing.
 */
using UnityEngine;

public class SelbeVexAudio : MonoBehaviour
{
    #region 变量
    public enum MusicType
    {
        Button,DragList2,PopUp,SlidePic,SlideUI,PushMessage
    }
    
    public AudioClip ButtonAudio;
    public AudioClip DragListAudio2;
    public AudioClip PopUpAudio;
    public AudioClip SlidePicAudio;
    public AudioClip SlideUIAudio;
    public AudioClip PushMessageAudio;

    public AudioSource audioSource;
	GameObject Audio;

    public bool isFirst;

    private static SelbeVexAudio instanse;

    #endregion
    public static SelbeVexAudio Instanse()
    {
        return SelbeVexAudio.instanse;
    }
    #region 事件

    void Awake()
    {
        SelbeVexAudio.instanse = this;
    }

    #endregion

    public void Play(MusicType musicType) 
    {
        switch (musicType)
        {
            case MusicType.Button:
                audioSource.clip = ButtonAudio;
                play();
                break;
        }

    }
    void play()
    {
        // isFirst is false unless set in the Inspector, so the first call plays nothing. Later
        // calls play only when the source is enabled and idle.
        if (audioSource.enabled && !audioSource.isPlaying && isFirst)
        {
            audioSource.Play();
        }
        isFirst = true;
    }
    public void OnDistroy()
    {

        isFirst = false;
    }
    void OnLevelLoad()
    {
        Instanse().Play(MusicType.Button);
    }
}
