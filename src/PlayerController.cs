/*
 * Controls throwing. After a three-second delay, Reset spawns a card at the spawn transform and
 * draws a new random wind. The swipe from touch start to touch end sets the throw direction. A
 * long enough swipe releases the card, pushed by a force that depends on difficulty. atualCard is
 * null from a throw until the next spawn, which blocks throws in that gap. wind is static, so
 * every card's ApplyWind reads the current value. OnGUI draws the wind indicator, a back button
 * and an in-game menu bar toggled by the Menu key. Touches there toggle sound or load the main
 * scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PlayerController : MonoBehaviour
{
    public float force;

    public Vector2 initialPosition;
    public Vector2 finalPosition;
    public Vector3 direction;

    public GameObject card;
    public Transform position;

    public GameObject atualCard;

    public Texture2D left, right;

    public static float wind;
    public float maxWin = 10;

    public float angle;
    public GameObject arrow;

    public bool mainMenuActive;

    public Font bebasNeue;
    public Texture2D menuBarBg, mainMenuBg, soundOnBg, soundOffBg, infoBg, backBg;

    public Rect back;
	
	// Use this for initialization
	public virtual void Start ()
	{
	    // Level 1 keeps the force set in the inspector; levels 2 and 3 override it.
	    if(Settings.level == 2)
			force = 400f;
		
		else if(Settings.level == 3)
			force = 545f;
		
		// The first card comes from the same delayed coroutine used after each throw, so play
		// starts three seconds after the scene loads.
		StartCoroutine_Auto(Reset());
	}
	
	public virtual void Update()
	{
		InputControl();
	}
	
	public virtual void InputControl ()
	{
		// The minimum swipe length scales with screen height against 1080. For example, a 540-high
		// screen needs a swipe longer than 10 pixels.
		float ratio = Screen.height / 1080f;
        if (atualCard != null)
        {
            // Projectile shoot
            if (!mainMenuActive && Input.touchCount > 0){
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                    initialPosition = Input.GetTouch(0).position;
            }
            if (!mainMenuActive && Input.touchCount > 0){
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    finalPosition = Input.GetTouch(0).position;
                    // Horizontal swipe sets x, and vertical swipe sets both the upward y (scaled
                    // by 0.7) and the forward z. For example, a swipe of (30, 100) gives (30, 70,
                    // 100), about 125.7 long.
                    direction = new Vector3(finalPosition.x - initialPosition.x, (finalPosition.y - initialPosition.y) * 0.7f, finalPosition.y - initialPosition.y);
                    if (direction.magnitude > 20 * ratio)
                        Shoot();
                }
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                Touch toque = Input.GetTouch(0);
                Vector2 tocado = toque.position;
                tocado.y = Screen.height - tocado.y;
                // Back to Menu

                Rect soundRect = new Rect(0, Screen.height - Screen.height / 5, Screen.width / 2, Screen.height / 5);
                Rect mainMenuRect = new Rect(Screen.width / 2, Screen.height - Screen.height / 5, Screen.width / 2, Screen.height / 5);

                // While the menu bar is open, its two areas take the ended touch and the back
                // button is not tested.
                if (mainMenuActive)
                {
                    if (soundRect.Contains(tocado))
                    {
                        Settings.soundEnabled = !Settings.soundEnabled;
                    }
                    else if (mainMenuRect.Contains(tocado))
                    {
                    	Application.LoadLevel("main");
        				AdvertisementHandler.HideAds();
        				AdvertisementHandler.DisableAds();
                    }
                }
                else if (back != null && back.Contains(tocado))
                {
                	Application.LoadLevel("main");
        			AdvertisementHandler.HideAds();
        			AdvertisementHandler.DisableAds();
                }
                    


            }
        }


        if (Input.GetKeyDown(KeyCode.Menu))
            mainMenuActive = !mainMenuActive;
	}

	
	/// <summary>
    /// Shoots the projectile.
    /// </summary>
	public virtual void Shoot ()
	{
		atualCard.rigidbody.isKinematic = false;
		atualCard.rigidbody.useGravity = true;
		// Direction is normalized, so swipe length only decides whether a throw happens, not how
		// hard it is.
		atualCard.rigidbody.AddForce (direction.normalized * force);
		
		// Atan2 in degrees spans -180..180, and adding 180 then 90 moves it to 90..450. For
		// example, a straight upward swipe (0, 100) gives 90, then 270, then 360.
		angle = (Mathf.Atan2 (finalPosition.y - initialPosition.y, finalPosition.x - initialPosition.x) * 180/Mathf.PI) + 180;
		angle += 90;
		
		Vector3 euler = arrow.transform.rotation.eulerAngles;
		// The arrow's z rotation is zeroed before rotating, so each throw sets an absolute angle
		// instead of adding to the last one.
		euler.z = 0;
		arrow.transform.rotation = Quaternion.Euler (euler);
		arrow.transform.Rotate (new Vector3 (0, 0, angle));
		
		// Clearing the reference stops InputControl from throwing this card again before Reset
		// spawns the next.
		atualCard = null;
		
		StartCoroutine_Auto (Reset ());
	}
	

    /// <summary>
    /// OnGUI
    /// </summary>	
	public virtual void OnGUI()
	{
       
        float ratio = Screen.width / 1920f;
        // The wind panel is hidden only when wind is exactly zero. The right arrow shows for zero
        // or positive wind, and the label shows the absolute value to two decimals.
        if (wind != 0)
        {
            GUI.DrawTexture(new Rect(763 * ratio, Screen.height - 336 * ratio, 374 * ratio, 86 * ratio), infoBg);
			if(wind >= 0)
            	GUI.DrawTexture(new Rect(775 * ratio, Screen.height - 325 * ratio, 165 * ratio, 63 * ratio), right);
        	else
        		GUI.DrawTexture(new Rect(775 * ratio, Screen.height - 325 * ratio, 165 * ratio, 63 * ratio), left);

			GUIStyle myStyle = new GUIStyle();
			myStyle.fontSize = (int)(55 * ratio);
			myStyle.normal.textColor = new Color(0.63f, 0.17f, 0.28f, 1);
			myStyle.font = bebasNeue;
			GUI.Label(new Rect(998 * ratio, Screen.height - 318 * ratio, 125 * ratio, 68 * ratio), Mathf.Abs(wind).ToString("F2"), myStyle);

        }

        if (mainMenuActive)
        {
            GUI.DrawTexture(new Rect(0, Screen.height - 204 * ratio, Screen.width, 204 * ratio), menuBarBg);

            if (Settings.soundEnabled)
                GUI.DrawTexture(new Rect(Screen.width / 4 - (517 * ratio / 2), Screen.height - 150 * ratio, 517 * ratio, 92 * ratio), soundOnBg);
            else
                GUI.DrawTexture(new Rect(Screen.width / 4 - (517 * ratio / 2), Screen.height - 150 * ratio, 517 * ratio, 92 * ratio), soundOffBg);

            GUI.DrawTexture(new Rect(Screen.width * 0.75f - (517 * ratio / 2), Screen.height - 150 * ratio, 517 * ratio, 92 * ratio), mainMenuBg);
        }
        // The back rect is rebuilt on every pass from screen width and stored for InputControl's
        // hit test.
        back = new Rect(Screen.width - 270 * ratio, 10 * ratio, 189f * ratio, 123f * ratio);
        GUI.DrawTexture(back, backBg);
    }
	
	#region Coroutines
	public virtual System.Collections.IEnumerator Reset ()
	{
		yield return new WaitForSeconds (3);
		// The new card becomes throwable from here on; the wind below is redrawn for it.
		atualCard = (GameObject)Instantiate (card, position.position, position.rotation);
		
		Vector3 euler = arrow.transform.rotation.eulerAngles;
		euler.z = 0;
		arrow.transform.rotation = Quaternion.Euler (euler);
		
		// A coin flip picks the sign, and the size is uniform in 0..maxWin, so maxWin 10 gives
		// wind from -10 to 10.
		if(UnityEngine.Random.value <= 0.5f)
			wind = -1 * maxWin * UnityEngine.Random.value;
		else
			wind = 1 * maxWin * UnityEngine.Random.value;
			
	}
	#endregion
}
