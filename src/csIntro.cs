/*
 * Waits 1.5 seconds after start, then asks the csApplication instance, if there is one, to load
 * the menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csIntro : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	    StartCoroutine(Initialize());
	}
	
    public IEnumerator Initialize()
	{
	    yield return new WaitForSeconds(1.5f);
	    
	    if (csApplication._application)
	    {
	        csApplication._application.LoadLevel(csApplication._sceneMenu);
	    }
	}
}
