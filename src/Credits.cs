/*
 * Runs the credits screen. Start shows a smart banner ad at the top. OnGUI draws three images
 * centered horizontally, each scaled by screen width against a 1920-pixel design width. Update
 * opens a web page when a touch ends inside the middle image. It returns to the main scene on
 * Escape or Menu, hiding and disabling ads first. The middle image's rect is rebuilt on every GUI
 * pass and stored in link, so Update hit-tests against the position last drawn.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Credits : MonoBehaviour
{

    public Rect link;
    public Texture2D bgCredits;
    public float ratio = 1;
    public float horizontalRatio = 1;
    public Texture2D cydavio;

    public Texture2D bgDevelopers;
    public Texture2D bgNames;
	
	// Use this for initialization
	public virtual void Start ()
	{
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
	public virtual void Update ()
	{
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                Touch toque = Input.GetTouch(0);
                Vector2 tocado = toque.position;
                // Touch positions count y from the bottom and GUI rects count from the top, so y
                // is flipped before Contains. For example, on a 1080-high screen a touch at y=100
                // becomes 980.
                tocado.y = Screen.height - tocado.y;
                if (link != null && link.Contains(tocado))
                {
                    Application.OpenURL("http://www.studio.example/");
                }

            }
        }
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
        {
            Application.LoadLevel("main");

            AdvertisementHandler.HideAds();
        	AdvertisementHandler.DisableAds();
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
        // The linked image is 333x446 design pixels centered on screen. On a 960-wide screen
        // horizontalRatio is 0.5, giving a 166.5x223 rect.
        link = new Rect(Screen.width / 2 - (333 * horizontalRatio / 2), Screen.height / 2 - (446 * horizontalRatio / 2), 333 * horizontalRatio, 446 * horizontalRatio);
        // This strip's top edge sits 260 design pixels down, scaled like its size, so it keeps its
        // place relative to screen width.
        Rect developerRect = new Rect(Screen.width / 2 - (421 * horizontalRatio / 2),  (260 * horizontalRatio), 421 * horizontalRatio, 83 * horizontalRatio);
        // The names strip is anchored 250 design pixels above the bottom edge.
        Rect namesRect = new Rect(Screen.width / 2 - (1495f * horizontalRatio / 2), Screen.height - (250 * horizontalRatio), 1495 * horizontalRatio, 183 * horizontalRatio);

        GUI.DrawTexture(developerRect, bgDevelopers);

        GUI.DrawTexture(link, cydavio); 
        GUI.DrawTexture(namesRect, bgNames);
    }
}
