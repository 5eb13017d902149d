/*
 * Calls MapGenerator.Spawn and CarSpawn when the player enters this trigger, and destroys itself
 * once the player is more than 150 units ahead in z.
 */
using UnityEngine;

using System.Collections;



public class BlockTriger : MonoBehaviour {



	private MapGenerator mg;

	private Transform player;



	void Start () 

	{

		mg = FindObjectOfType(typeof(MapGenerator)) as MapGenerator;

		player = GameObject.FindGameObjectWithTag ("Player").transform;

		StartCoroutine ("LifeTime");

	}

	void OnTriggerEnter(Collider coll)

	{

		if(coll.CompareTag("Player"))

		{

			mg.Spawn ();

			mg.CarSpawn ();

		}

	}

	IEnumerator LifeTime()

	{

		yield return new WaitForSeconds(1f);

		if (player.position.z - transform.position.z > 0) 

		{

			if (player.position.z - transform.position.z > 150) 

			{

				Destroy (gameObject);

			}

		}

		// Restarting the coroutine repeats the check every second for as long as the object
		// exists.
		StartCoroutine ("LifeTime");

	}

}
