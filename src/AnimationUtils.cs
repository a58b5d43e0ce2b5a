/*
 * Plays a named sound through MasterAudio when PlaySound is called, for example from an animation
 * event.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
public class AnimationUtils : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlaySound(string Sound)
    {

        MasterAudio.PlaySound(Sound);
    }
}
