/*
 * Returns the stored instance, or a new, unstored object on each call when none is set. Awake and
 * Play have empty bodies.
 */
using UnityEngine;

public class ButtonAudio : MonoBehaviour 
{
    public AudioSource audio;
    static ButtonAudio instanse;

    public static ButtonAudio Instanse()
    {
        if (instanse == null)
            return new ButtonAudio();
        return instanse;
    }



    void Awake()
    {
    }
	


    public void Play()
    {
    }
}
