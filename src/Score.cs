/*
 * Shows and keeps score for the current run. The static score counts consecutive hits; Card raises
 * it and resets it to zero. The best score is kept per difficulty in PlayerPrefs under "bestLevel"
 * plus the level number. Start resets score, loads the best, moves the hat for levels 2 and 3, and
 * shows a top banner ad. Update saves a new best as soon as score passes it, and OnGUI draws both
 * numbers. Card reaches PlayScore through the object named "Score".
 */
using System;
using UnityEngine;

[System.Serializable]
public class Score : MonoBehaviour
{

    // Variables
	public static int score;
	public int bestScore;
   	public int level;
	
	public AudioSource scoreSound;
	public Font bebasNeue;
	
	public Texture2D bgScore;
    public GameObject topHat;
	
	// Use this for initialization
	public Score()
	{
	}
	
	public virtual void Start ()
	{
        level = Settings.level;
        score = 0;
        // GetInt returns 0 for a missing key, so the first play of a difficulty starts with a best
        // of 0.
        bestScore = PlayerPrefs.GetInt("bestLevel" + level);
		
		if(level == 2)
			topHat.transform.position = new Vector3(0.05553746f, 1.082917f, 1.33511f);
		else if(level == 3)
			topHat.transform.position = new Vector3(0.05553746f, -0.2445968f, 7.966128f);

        AdvertisementHandler.Instantiate(
					"YOUR_AD_UNIT_ID", 
					AdvertisementHandler.AdvSize.SMART_BANNER, 
					AdvertisementHandler.AdvOrientation.PORTRAIT,
					AdvertisementHandler.Position.TOP, 
					AdvertisementHandler.Position.CENTER, 
					false,
					" ", 
					AdvertisementHandler.AnimationInType.FADE, 
					AdvertisementHandler.AnimationOutType.FADE,
					AdvertisementHandler.LevelOfDebug.LOG_NONE);
                    AdvertisementHandler.EnableAds();
            AdvertisementHandler.ShowAds();
	}
	
    // Update is called once per frame
	public virtual void Update()
	{
		if(score > bestScore)
		{
		    // Saving happens whenever score passes the best. For example, a score of 3 against a
		    // best of 2 on level 2 writes 3 under bestLevel2.
		    PlayerPrefs.SetInt("bestLevel" + level, score);
			bestScore = score;
		}
	}
	
	public virtual void OnGUI()
	{
		float ratio = Screen.width / 1920f;
		Rect scoreRect = new Rect(0, 200 * ratio, 310 * ratio, 310 * ratio);

		GUI.DrawTexture(scoreRect, bgScore);
		
		GUIStyle myStyle = new GUIStyle();
		myStyle.fontSize = (int)(50 * ratio);
		myStyle.normal.textColor = new Color(0.63f, 0.17f, 0.28f, 1);
		myStyle.font = bebasNeue;
		GUI.Label(new Rect(140 * ratio, 285 * ratio, 185 * ratio, 60 * ratio), "" + score, myStyle);
        GUI.Label(new Rect(140 * ratio, 430 * ratio, 185 * ratio, 60 * ratio), "" + bestScore, myStyle);
	}
	
	public virtual void PlayScore()
	{
		scoreSound.Play();
	}
}
