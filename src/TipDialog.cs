using UnityEngine;

public class TipDialog : MonoBehaviour 
{
    private float time;
    public UILabel lab;

	// Use this for initialization
    void OnEnable()
    {
		// The timer resets on every enable, so the tip hides 2.5 s of scaled time after each
		// showing. It does not count down while Time.timeScale is 0.
		time = 2.5f;
	}
	
	// Update is called once per frame
	void Update () 
    {
        time -= Time.deltaTime;
        if(time <= 0)
        {
            this.gameObject.SetActive(false);
        }
	}
}
