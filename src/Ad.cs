/*
 * A popup whose close button stays hidden until Play is called. Clicking the close button destroys
 * the popup. On destruction it also removes any spawned snow particle object and clears the
 * texture on its UITexture.
 */
using UnityEngine;

public class Ad : MonoBehaviour {

    public GameObject closeBtn;
    
    
    private TweenScale ts;
    public GameObject particleSnow;
    private GameObject particleSnowInstence;
    void Start()
    {
        closeBtn.SetActive(false);
        UIEventListener.Get(closeBtn).onClick = OnClose;
        ts = GetComponent<TweenScale>();
    }
   
    void OnClose(GameObject go)
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// 需要关闭按钮
    /// </summary>
    public void Play(){
        closeBtn.SetActive(true);
    }
    void OnDestroy() {
        if(particleSnowInstence!=null){
            Destroy(particleSnowInstence);
        }
       
        GetComponent<UITexture>().mainTexture = null;
    }
}
