/*
 * Runs the main menu. Start makes sure a Settings object exists and shows a bottom banner ad.
 * Until the splash flag clears, OnGUI shows a three-second splash; after that it draws buttons for
 * three difficulties, credits, exit and sound. Update reads touch 0 in two passes. A stationary
 * touch only records pressedButton, which OnGUI uses to draw that button at half alpha. An ended
 * touch acts on the button: it toggles sound, sets the difficulty and loads the game scene, loads
 * credits, or quits. OnGUI rebuilds the button rects on every pass, so Update's hit tests use the
 * rects from the last GUI pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class MainMenu : MonoBehaviour
{
    public float ratio = 1;
    public float horizontalRatio = 1;
    public float space;
    public Rect easy, medium, hard, credits;
    public Rect exit, soundOn, soundOff;
    public Texture2D background, bgEasy, bgMedium, bgHard, bgCredits, bgExit, bgSoundOn, bgSoundOff, bgLogo;
    /// <summary>
    /// Button codes: 0 none, 1 easy, 2 medium, 3 hard, 4 credits, 5 sound on, 6 sound off, 7 exit.
    /// </summary>
    public int pressedButton;
    public Texture2D splash;
    public Texture2D blackBg;

	public AudioSource soundLoop;

	public GameObject settingsPrefab;
	
	// Use this for initialization
	public MainMenu()
	{
        // Screen.height / 20 is integer division, so a 1085-high screen gives 54.
        space = Screen.height / 20;
        // ratio is still its initial 1 here, so these rects use raw design pixels. OnGUI replaces
        // them with width-scaled rects on each GUI pass.
        easy = new Rect(320 * ratio, Screen.height / 2 - 173 * ratio, 343 * ratio, 468 * ratio);
        medium = new Rect(640 * ratio, Screen.height / 2 - 173 * ratio, 343 * ratio, 468 * ratio);
        hard = new Rect(960 * ratio, Screen.height / 2 - 173 * ratio, 343 * ratio, 468 * ratio);
        credits = new Rect(1280 * ratio, Screen.height / 2 - 173 * ratio, 343 * ratio, 468 * ratio);

        exit = new Rect(1700 * ratio, Screen.height - 170f * ratio, 197f * ratio, 152f * ratio);
        soundOn = new Rect(30 * ratio, Screen.height - 168f * ratio, 433f * ratio, 151f * ratio);
        soundOff = new Rect(30 * ratio, Screen.height - 168f * ratio, 433f * ratio, 151f * ratio);
    }
	
	public virtual void Start ()
	{
		// Settings is found by name. Renaming the new instance from Unity's default "(Clone)" name
		// lets a later return to this scene find the surviving object instead of creating another.
		GameObject set = GameObject.Find("Settings");
        if (set == null){
	        set = (GameObject) Instantiate(settingsPrefab,transform.position,transform.rotation);
	        set.name = "Settings";
        }

		AdvertisementHandler.Instantiate(
					"YOUR_AD_UNIT_ID", 
					AdvertisementHandler.AdvSize.SMART_BANNER, 
					AdvertisementHandler.AdvOrientation.PORTRAIT,
					AdvertisementHandler.Position.BOTTOM, 
					AdvertisementHandler.Position.CENTER, 
					false,
					" ", 
					AdvertisementHandler.AnimationInType.FADE, 
					AdvertisementHandler.AnimationOutType.FADE,
					AdvertisementHandler.LevelOfDebug.LOG_NONE);
                    AdvertisementHandler.EnableAds();
            AdvertisementHandler.ShowAds();
	}
    public virtual System.Collections.IEnumerator SplashCounter()
	{
        // Settings.Update starts the music loop only once this flag is false.
        yield return new WaitForSeconds(3);
        Settings.splashOn = false;
    }
	
	// Update is called once per frame
	public virtual void Update ()
	{
        // While splashOn is true, every frame starts another SplashCounter. The first one to
        // finish clears the flag, and later ones set it false again with no further effect.
        if (Settings.splashOn)
            StartCoroutine_Auto(SplashCounter());
        if (Input.touchCount > 0)
        {
            // A stationary phase means the finger is held still, so this pass only highlights the
            // button under it and triggers nothing.
            if (Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                Touch toque = Input.GetTouch(0);
                Vector2 tocado = toque.position;
                tocado.y = Screen.height - tocado.y;
                // The sound button is tested first. It records 5 or 6 to match the icon OnGUI
                // currently draws for the sound state.
                if (soundOn.Contains(tocado))
                {
                    if (Settings.soundEnabled)
                        pressedButton = 5;
                    else
                        pressedButton = 6;
                }
                else
                {
                    if (easy.Contains(tocado))
                        pressedButton = 1;
                    else if (medium.Contains(tocado))
                        pressedButton = 2;
                    else if (hard.Contains(tocado))
                        pressedButton = 3;
                    else if (exit.Contains(tocado))
                        pressedButton = 7;
                    else if (credits.Contains(tocado))
                        pressedButton = 4;
                    else
                        pressedButton = 0;
                }
            }
        }
        if (Input.touchCount > 0)
        {
            // Ended touches are ignored during the splash, so taps then cannot trigger buttons.
            // The highlight pass above is not gated this way.
            if (Input.GetTouch(0).phase == TouchPhase.Ended && !Settings.splashOn)
            {
                Touch toque = Input.GetTouch(0);
                Vector2 tocado = toque.position;
                tocado.y = Screen.height - tocado.y;
                if (soundOn.Contains(tocado))
                {
                    // soundOn and soundOff share one rect, so testing soundOn covers both icons.
                    // Settings.Update then starts or stops the music.
                    Settings.soundEnabled = !Settings.soundEnabled;
                }

                else if (easy.Contains(tocado))
                {
                    pressedButton = 1;
                    // All three difficulties load the same scene. The choice travels only through
                    // the static Settings.level, which PlayerController and Score read in their
                    // Start.
                    Settings.level = 1;
                    Application.LoadLevel("level1");
                    AdvertisementHandler.HideAds();
            		AdvertisementHandler.DisableAds();
                }
                else if (medium.Contains(tocado))
                {
                    pressedButton = 2;
                    Settings.level = 2;
                    Application.LoadLevel("level1");
                    AdvertisementHandler.HideAds();
            		AdvertisementHandler.DisableAds();
                }
                else if (hard.Contains(tocado))
                {
                    pressedButton = 3;
                    Settings.level = 3;
                    Application.LoadLevel("level1");
                    AdvertisementHandler.HideAds();
            		AdvertisementHandler.DisableAds();
                }
                else if (exit.Contains(tocado))
                {
                    AdvertisementHandler.HideAds();
        			AdvertisementHandler.DisableAds();
                    pressedButton = 7;
                    // Ads are hidden and disabled before quitting, as on every other exit from
                    // this menu.
                    Application.Quit();
                }
                else if (credits.Contains(tocado))
                {
                    AdvertisementHandler.HideAds();
            		AdvertisementHandler.DisableAds();
                    pressedButton = 4;
                    Application.LoadLevel("credits");
                }
                else
                    pressedButton = 0;
            }

        }
    }
	
	public virtual void OnGUI()
	{

        horizontalRatio = Screen.width / 1920f;
        float x = 0;
		float z = 0;

		if (Screen.height < Screen.width)
        {
            ratio = Screen.height / 1080f;
            x = (1920f * ratio - Screen.width) / 2;
        }
        else
        {
            ratio = Screen.width / 1920f;
            z = (1080f * ratio - Screen.height) / 2;
        }

        if (Settings.splashOn)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBg);
            // The splash frame paints blackBg over the whole screen, then the splash image on top,
            // and draws no buttons.
            GUI.DrawTexture(new Rect(Screen.width / 2 - (1000 * horizontalRatio / 2), Screen.height / 2 - (628 * horizontalRatio / 2), 1024 * horizontalRatio, 728 * horizontalRatio), splash);
        }
        else
        {
        	
	        // Buttons sit at design x 320, 640, 960 and 1280, and are scaled by screen width. On a
	        // 960-wide screen the easy button is at x=160 and y=height/2-86.5, sized 166.5x223.
	        easy = new Rect(320 * horizontalRatio, Screen.height / 2 - 173 * horizontalRatio, 333 * horizontalRatio, 446 * horizontalRatio);
	        medium = new Rect(640 * horizontalRatio, Screen.height / 2 - 173 * horizontalRatio, 333 * horizontalRatio, 446 * horizontalRatio);
	        hard = new Rect(960 * horizontalRatio, Screen.height / 2 - 173 * horizontalRatio, 333 * horizontalRatio, 446 * horizontalRatio);

	        exit = new Rect(1700 * horizontalRatio, Screen.height - 170f * horizontalRatio, 189f * horizontalRatio, 123f * horizontalRatio);
	        credits = new Rect(1280 * horizontalRatio, Screen.height / 2 - 173 * horizontalRatio, 333 * horizontalRatio, 446 * horizontalRatio);
	        soundOn = new Rect(30 * horizontalRatio, Screen.height - 168f * horizontalRatio, 443f * horizontalRatio, 123f * horizontalRatio);
	        soundOff = new Rect(30 * horizontalRatio, Screen.height - 168f * horizontalRatio, 443f * horizontalRatio, 123f * horizontalRatio);

	        Rect logoRect = new Rect(Screen.width / 2 - (1557f * horizontalRatio / 2), 0, 1557f * horizontalRatio, 945f * horizontalRatio);

	        GUI.DrawTexture(logoRect, bgLogo);
	        // Each button is drawn at alpha 0.5 when its code matches pressedButton, and at 1
	        // otherwise. GUI.color carries over to later draws, so alpha is set again before every
	        // button.
	        float alpha = (pressedButton != 1 ? 1f : 0.5f);
	        Color color = GUI.color;
	        color.a = alpha;
	        GUI.color = color;
	        GUI.DrawTexture(easy, bgEasy);
	        alpha = (pressedButton != 2 ? 1f : 0.5f);
	        color = GUI.color;
	        color.a = alpha;
	        GUI.color = color;
	        GUI.DrawTexture(medium, bgMedium);
	        alpha = (pressedButton != 3 ? 1f : 0.5f);
	        color = GUI.color;
	        color.a = alpha;
	        GUI.color = color;
	        GUI.DrawTexture(hard, bgHard);
	        alpha = (pressedButton != 4 ? 1f : 0.5f);
	        color = GUI.color;
	        color.a = alpha;
	        GUI.color = color;
	        GUI.DrawTexture(credits, bgCredits);

	        alpha = (pressedButton != 7 ? 1f : 0.5f);
	        color = GUI.color;
	        color.a = alpha;
	        GUI.color = color;
	        GUI.DrawTexture(exit, bgExit);
	        // Only the icon for the current sound state is drawn. Its highlight code, 5 or 6,
	        // matches what the highlight pass records for that state.
	        if (Settings.soundEnabled)
	        {
	            alpha = (pressedButton != 5 ? 1f : 0.5f);
	            color = GUI.color;
	            color.a = alpha;
	            GUI.color = color;
	            GUI.DrawTexture(soundOn, bgSoundOn); ;
	        }
	        else
	        {
	            alpha = (pressedButton != 6 ? 1f : 0.5f);
	            color = GUI.color;
	            color.a = alpha;
	            GUI.color = color;
	            GUI.DrawTexture(soundOff, bgSoundOff);
	        }
    	}
    }
}
