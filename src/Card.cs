/*
 * Gives each thrown card a random look and tracks whether it has been launched. A card counts as
 * launched from the first physics step its rigidbody moves. Only after that do wind, rest
 * detection and collision scoring apply to it. A card that lands in the hat raises the shared
 * static score and is destroyed at once. Touching the floor or coming to rest sets the score back
 * to zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Card : MonoBehaviour
{
   public Material[] materials;
   public Texture2D[] textures;
   public bool launched;
   
   // Use this for initialization
   public virtual void Start ()
	{
		Transform child = transform.Find("top");
		
        // Integer Random.Range excludes its upper bound, so each index falls in 0..Length-1.
        int materialId = UnityEngine.Random.Range(0, materials.Length);
        int textIdx = UnityEngine.Random.Range(0, textures.Length);

        child.renderer.material = materials[materialId];
        child.renderer.material.mainTexture = textures[textIdx];
    }	

    public virtual void FixedUpdate ()
	{
		
		if(rigidbody != null && rigidbody.velocity != Vector3.zero && !launched)
		{
			launched = true;
		}
		
		Check();
		ApplyWind();
    }
   
   /// <summary>
   /// Applies the effect of wind on card.
   /// </summary>
   public virtual void ApplyWind ()
	{
      if(rigidbody != null && launched)
	      rigidbody.AddForce(new Vector3(PlayerController.wind, 0, 0));
   }
   
   /// <summary>
   /// Checks whether the launched card has come to rest.
   /// </summary>
   public virtual void Check ()
	{
      if(rigidbody != null)
      {
         // A squared speed below 0.01 means a speed below 0.1. Destroying the rigidbody ends later
         // checks, because this whole block needs a rigidbody. Clear then removes the card ten
         // seconds later.
         if (Mathf.Abs(rigidbody.velocity.sqrMagnitude) < 0.01f && launched)
         {
	       	Score.score = 0;
			   Destroy(collider);
			   Destroy(rigidbody);
			   
            
            StartCoroutine_Auto(Clear());
         }   
      }
   }
   
   public virtual void OnCollisionEnter (Collision collision)
	{
		if(launched)
		{
	       	// The tag decides the outcome. A hit on the inner hat scores and removes the card, and
	       	// a floor hit only resets the score, leaving the card to come to rest.
	       	if(collision.gameObject.tag == "InnerHat")
	       	{
	       		Score.score ++;
            	if(Settings.soundEnabled)
            	{
           		  GameObject obj = GameObject.Find("Score");
	       		  Score scoreScript = (Score)obj.GetComponent(typeof(Score));
	       		  scoreScript.PlayScore();
            	}
	       		Destroy(gameObject);
	       	}
	       	else if(collision.gameObject.tag == "Floor")
	       	{
	       		Score.score = 0;
	       	}
	    }
   }
   
   public virtual System.Collections.IEnumerator Clear()
	{
      yield return new WaitForSeconds(10);
      Destroy(this.gameObject);
   }
}
