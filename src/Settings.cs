/*
 * Holds static state shared across scenes: sound on or off, the splash flag and the chosen
 * difficulty. Once the splash is over, it starts or stops the looping music to follow
 * soundEnabled.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Settings : MonoBehaviour
{
    public AudioSource soundLoop;
	// Use this for initialization
	public Settings()
	{
	}
    public static bool soundEnabled = true;

    public static bool splashOn = true;
	
	public static int level = 1;

    public virtual void Awake()
    {
        // Only the instance in the first scene in the build is kept across scene loads.
        if (Application.loadedLevel == 0)
        {
            DontDestroyOnLoad(transform.gameObject);
        }
    }

    public virtual void Start()
    {
   	}

    // Update is called once per frame
	public virtual void Update()
	{
        if (!splashOn)
        {
            if (soundEnabled && !soundLoop.isPlaying)
                soundLoop.Play();
            else if (!soundEnabled && soundLoop.isPlaying)
                soundLoop.Stop();
        }
    }
}
