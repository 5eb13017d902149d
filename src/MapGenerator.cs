/*
 * Builds the road ahead of the player: Start lays six terrain blocks, and each Spawn call chains
 * one more block from the set that matches the stored currmap. CarSpawn puts up to four bot cars
 * 150–300 units ahead of the player in random lanes and turns the negative-x ones around in
 * GameMode 2.
 */
using UnityEngine;

public class MapGenerator : MonoBehaviour {

	//Карты
	[Header("Блоки террейна Джунгли")]
	public GameObject[] block_Jungle;
	[Header("Блоки террейна Winter")]
	public GameObject[] block_Winter;
	[Header("Блоки террейна Desert")]
	public GameObject[] block_Desert;
	[Header("Блоки террейна Grass")]
	public GameObject[] block_Grass;

	//Машины
	[Header("Машины")]
	public GameObject[] botsCar;

	/// <summary>
	/// End point of the last block; the first block goes at z = 20.
	/// </summary>
	private Vector3 spawnPoint = Vector3.zero;
	private Transform player;
	/// <summary>
	/// Lane x positions: indices 0–1 are the positive-x lanes and 2–3 the negative-x lanes.
	/// </summary>
	private float[] line = new float[4]{2.5f, 6.5f, -2.5f, -6.5f};

	void Start ()
	{
		// Needs an object tagged Player in the scene, otherwise the lookup returns null and
		// .transform throws.
		player = GameObject.FindGameObjectWithTag("Player").transform;
		for (int i = 0; i < 6; i++)
		{
			Spawn ();
		}
	}

	public void Spawn ()
	{
		//Стартовые локации
		if (PlayerPrefs.GetInt ("currmap") == 0)
		{
			// The block's fourth child marks its far end and becomes the next spawn point; a
			// currmap outside 0–3 matches no branch, so nothing is spawned.
			GameObject _block = Instantiate (block_Jungle [Random.Range (0, block_Jungle.Length)], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + 20), Quaternion.Euler (270, -90, 0));
			spawnPoint = new Vector3 (_block.transform.GetChild (3).position.x, _block.transform.GetChild (3).position.y, _block.transform.GetChild (3).position.z);
		}
		if (PlayerPrefs.GetInt ("currmap") == 3)
		{
			GameObject _block = Instantiate (block_Winter [Random.Range (0, block_Winter.Length)], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + 20), Quaternion.Euler (270, -90, 0));
			spawnPoint = new Vector3 (_block.transform.GetChild (3).position.x, _block.transform.GetChild (3).position.y, _block.transform.GetChild (3).position.z);
		}
		if (PlayerPrefs.GetInt ("currmap") == 1)
		{
			GameObject _block = Instantiate (block_Desert [Random.Range (0, block_Desert.Length)], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + 20), Quaternion.Euler (270, -90, 0));
			spawnPoint = new Vector3 (_block.transform.GetChild (3).position.x, _block.transform.GetChild (3).position.y, _block.transform.GetChild (3).position.z);
		}
		if (PlayerPrefs.GetInt ("currmap") == 2)
		{
			GameObject _block = Instantiate (block_Grass [Random.Range (0, block_Grass.Length)], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + 20), Quaternion.Euler (270, -90, 0));
			spawnPoint = new Vector3 (_block.transform.GetChild (3).position.x, _block.transform.GetChild (3).position.y, _block.transform.GetChild (3).position.z);
		}
	}

	public void CarSpawn()
	{
		//Спавн противоположного потока в режиме "2-ух сторонние дороги"
		if (PlayerPrefs.GetInt ("GameMode") == 2)
		{
			// The bound is redrawn on every check, so the car count varies from 0 to 4 and low
			// counts are more likely.
			for (int i = 0; i < Random.Range(0,5); i++) 
			{
				
				int side = Random.Range (0, 2);
				
				if (side == 0)
				{
					// Integer Random.Range excludes its max, so side 0 picks lane 2.5 or 6.5 and
					// then adds a 0–1 offset.
					Instantiate (botsCar[Random.Range(0,botsCar.Length)], new Vector3 (line[Random.Range(0,2)] + Random.Range (0, 1.0f), 0, player.position.z + Random.Range (150f, 300f)), Quaternion.Euler(0, 0, 0));
				}
				if (side == 1)
				{
					// Cars in the negative-x lanes are turned 180° to face the player, giving
					// oncoming traffic.
					Instantiate (botsCar[Random.Range(0,botsCar.Length)], new Vector3 (line[Random.Range(2,4)] + Random.Range (0, 1.0f), 0, player.position.z + Random.Range (150f, 300f)), Quaternion.Euler(0, 180, 0));
				}
			}
		}
		else
		{
			for (int i = 0; i < Random.Range(0,5); i++) 
			{
				
				int side = Random.Range (0, 2);
				
				if (side == 0)
				{
					Instantiate (botsCar[Random.Range(0,botsCar.Length)], new Vector3 (line[Random.Range(0,2)] + Random.Range (0, 1.0f), 0, player.position.z + Random.Range (150f, 300f)), Quaternion.Euler(0, 0, 0));
				}
				if (side == 1)
				{
					// Outside GameMode 2, cars on both sides face forward.
					Instantiate (botsCar[Random.Range(0,botsCar.Length)], new Vector3 (line[Random.Range(2,4)] + Random.Range (0, 1.0f), 0, player.position.z + Random.Range (150f, 300f)), Quaternion.Euler(0, 0, 0));
				}
			}
		}

	}
}
