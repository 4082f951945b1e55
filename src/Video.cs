/*
 * Plays a movie on this object's renderer and pauses it after 16.5 seconds of accumulated frame
 * time. It then pulses the alpha of txtPress between 0 and 1 and loads scene 1 on any key.
 */
using System;
using UnityEngine;
[Serializable]
public class Video : MonoBehaviour
{
    public MovieTexture Movie;
    public float fTime;
    public bool bEndVideo;
    public UnityEngine.UI.Text txtPress;
    public float fAlpha = 1;
    public bool bShow = true;
    public virtual void Start()
    {
        (transform.GetComponent("Renderer") as Renderer).material.mainTexture = Movie;
        Movie.Play();
    }
    public virtual void Update()
    {
        fTime += Time.deltaTime;
        // bEndVideo makes the pause happen only once.
        if (fTime >= 16.5f && !bEndVideo)
        {
            Movie.Pause();
            bEndVideo = true;
        }
        if (bEndVideo)
        {
            // Alpha moves 0.5 per second, so each fade takes two seconds. The clamps let alpha
            // reach exactly 1 and 0, which the equality checks depend on.
            if (bShow)
            {
                fAlpha = Mathf.Min(fAlpha + 0.5f * Time.deltaTime, 1);
                if (fAlpha == 1)
                {
                    bShow = false;
                }
            }
            else
            {
                fAlpha = Mathf.Max(fAlpha - 0.5f * Time.deltaTime, 0);
                if (fAlpha == 0)
                {
                    bShow = true;
                }
            }
            Color cPress = txtPress.color;
            cPress.a = fAlpha;
            txtPress.color = cPress;
            if (Input.anyKey)
            {
                Application.LoadLevel(1);
            }
        }
    }
}
