/*
 * Once a second, destroys this object if the shared player's z position is more than 50 units
 * beyond its own; otherwise it schedules the same check again.
 */
using UnityEngine;
using System.Collections;

public class StartTileDestroyer : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(CheckDistance());
	}

	IEnumerator CheckDistance()
	{
		yield return new WaitForSeconds(1.0f);
		if(PlayerController._sharedInstance.transform.position.z > this.transform.position.z + 50f)
		{
			Destroy(gameObject);
		}
		else
		{
			StartCoroutine(CheckDistance());
		}
	}
}
