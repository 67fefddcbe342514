/*
 * Plays game sounds through one shared AudioSource. Start loads the clips from Resources and finds
 * the source, and the static player method picks an action by string. audiosrc stays null until
 * Start has run.
 */
using UnityEngine;

public class audiomanager : MonoBehaviour
{
    public static AudioClip hammer, fullgame, end;
    static AudioSource audiosrc;
    // Start is called before the first frame update
    void Start()
    {
        hammer = Resources.Load<AudioClip>("hammer");
        fullgame = Resources.Load<AudioClip>("audio");
        end = Resources.Load<AudioClip>("end");

        audiosrc = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// hammer and end use PlayOneShot, so they play over the music, while fullgame replaces the
    /// source's clip; any other string does nothing.
    /// </summary>
    public static void player(string clip)
	{
		switch(clip)
		{
            case "hammer":
                audiosrc.PlayOneShot(hammer);
                break;
            case "fullgame":
                audiosrc.clip = fullgame;
                audiosrc.Play();
                break;
            case "stop":
                audiosrc.Stop();
                break;
            case "end":
                audiosrc.PlayOneShot(end);
                break;
        }
    }
}
