/*
 * Runs the garage menu. On first launch it seeds PlayerPrefs with per-car stats, upgrade counters
 * and car and map ownership. It then shows a spinning preview of the selected car and lets the
 * player buy cars, maps and up to five upgrades per stat. PlayerPrefs is the shared state: buttons
 * read and write "money", "MaxSpeedCar"+index and the related keys, and SoundManager reads
 * "currCar" as the chosen car. Start must run before any button, because it fills the ownership
 * arrays and wires the listeners. A coroutine then redraws every label twice a second, so handlers
 * mostly just write values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour 
{

	[Header ("Массив Машин Игрока")] 
	public GameObject[] car;

	[Header ("Цилиндр")]
	public GameObject Cylinder;
	/// <summary>
	/// Ownership flags, 1 for bought and 0 otherwise, indexed like car and carCost and filled from
	/// PlayerPrefs in Start.
	/// </summary>
	int[] BoughtCar = new int[10];
	/// <summary>
	/// Price of each car by index; index 0 costs nothing and Start always marks it bought.
	/// </summary>
	int[] carCost = {0,1000,2000,3000,4000,5000,6000,7000,8000,15000};
	[Header ("Текст стоимости улучшения скорости")]
	public Text Text_speed;

	[Header ("Текст стоимости улучшения ускорения")]
	public Text Text_acceleration;

	[Header ("Текст стоимости улучшения Маневренности")]
	public Text Text_maneuver;

	[Header ("Текст стоимости улучшения престижа")]
	public Text Text_prestige;

	[Header ("Текст денег")]
	public Text Text_money;

	[Header ("Кнопка Прокачки")]
	public Button btn_UpGrade;

	[Header ("Панель Прокачки")]
	public GameObject GradePanel;

	[Header ("Панель Закрытой машины")]
	public GameObject LockPanel;

	[Header ("Стоимость машины")]
	public Text CarCost;

	[Header ("Характеристики машины")]
	public Text _speed;
	public Text _acceleration;
	public Text _handleability;
	public Text _prestige;

	public GameObject[] buyBtn;
	/// <summary>
	/// Ownership flags for the four maps, indexed like mapCost and the "BoughtMap" PlayerPrefs
	/// keys.
	/// </summary>
	int[] BoughtMap = new int[4];
	int[] mapCost = {0,10000,20000,30000};

	public GameObject btn_next;
	public GameObject[] lockers;

	/// <summary>
	/// Preview instances made by SpawnCar and spun by Update; _cylinder is reused across car
	/// changes, while _car is replaced on every switch.
	/// </summary>
	GameObject _car;
	GameObject _cylinder;

	float time;
	/// <summary>
	/// Index of the car in the preview, shared by every upgrade, purchase and Display call; it
	/// starts at 0 each time the menu loads.
	/// </summary>
	int currCar;

	/// <summary>
	/// Set by SpawnCar and cleared by DestroyCar, so Update only rotates instances that exist.
	/// </summary>
	bool isCarSpawned;

	public Button muslicen;
	public GameObject mustext;

	public GameObject arrowRight;
	public GameObject arrowLeft;
	//Старт игры.Инициализация переменных
	void Start()
	{
		// Resets the time scale to 1, so the coroutine's WaitForSeconds and the preview spin run
		// at normal speed whatever it was before.
		Time.timeScale = 1;

		if(!PlayerPrefs.HasKey("money"))
		{
			PlayerPrefs.SetInt("money", 0);
		}

		// Stat keys are written only when missing, so the prefab's PlayerMotoController values act
		// as defaults and earlier upgrades survive later launches.
		for(int i = 0; i < car.Length; i++)
		{
			if(!PlayerPrefs.HasKey("MaxSpeedCar" + i))
			{
				PlayerPrefs.SetInt("MaxSpeedCar"+i, car[i].GetComponent<PlayerMotoController>().maxSpeed);
			}
		}
		for(int i = 0; i < car.Length; i++)
		{
			if(!PlayerPrefs.HasKey("AccelerationCar" + i))
			{
				PlayerPrefs.SetInt("AccelerationCar"+i, car[i].GetComponent<PlayerMotoController>().acceleration);
			}
		}
		for(int i = 0; i < car.Length; i++)
		{
			if(!PlayerPrefs.HasKey("HandlingCar" + i))
			{
				PlayerPrefs.SetInt("HandlingCar"+i, car[i].GetComponent<PlayerMotoController>().handling);
			}
		}
		for(int i = 0; i < car.Length; i++)
		{
			if(!PlayerPrefs.HasKey("PrestigeCar" + i))
			{
				PlayerPrefs.SetInt("PrestigeCar"+i, car[i].GetComponent<PlayerMotoController>().prestige);
			}
		}
		// Upgrade counters start at 0; each upgrade method refuses once its counter reaches 5.
		for(int i = 0; i < car.Length; i++)
		{
			if(!PlayerPrefs.HasKey("GraidCountSpeed" + i))
			{
				PlayerPrefs.SetInt("GraidCountSpeed"+i, 0);
			}
		}
		for(int i = 0; i < car.Length; i++)
		{
			if(!PlayerPrefs.HasKey("GraidCountAcceleration" + i))
			{
				PlayerPrefs.SetInt("GraidCountAcceleration"+i, 0);
			}
		}
		for(int i = 0; i < car.Length; i++)
		{
			if(!PlayerPrefs.HasKey("GraidCountHandling" + i))
			{
				PlayerPrefs.SetInt("GraidCountHandling"+i, 0);
			}
		}
		for(int i = 0; i < car.Length; i++)
		{
			if(!PlayerPrefs.HasKey("GraidCountPrestige" + i))
			{
				PlayerPrefs.SetInt("GraidCountPrestige"+i, 0);
			}
		}
		for(int i = 0; i < 4; i++)
		{
			if(!PlayerPrefs.HasKey("BoughtMap" + i))
			{
				PlayerPrefs.SetInt("BoughtMap"+i, 0);
				BoughtMap[i] = 0;
			}
			else
			{
				BoughtMap[i] = PlayerPrefs.GetInt("BoughtMap"+i);
			}
		}
		// Car ownership is read for a fixed ten entries, matching the sizes of BoughtCar and
		// carCost rather than car.Length.
		for(int i = 0; i < 10; i++)
		{
			if(!PlayerPrefs.HasKey("BoughtCar" + i))
			{
				PlayerPrefs.SetInt("BoughtCar"+i, 0);
				BoughtCar[i] = 0;
			}
			else
			{
				BoughtCar[i] = PlayerPrefs.GetInt("BoughtCar"+i);
			}
		}

		// The first car is forced to owned on every launch, both in memory and in PlayerPrefs.
		BoughtCar[0] = 1;
		PlayerPrefs.SetInt("BoughtCar"+0, 1);

		// The upgrade panel only toggles for an owned car; for a locked car the click does
		// nothing.
		btn_UpGrade.onClick.AddListener(() =>
			{
				if(BoughtCar[currCar] == 1)
				{
					GradePanel.SetActive(!GradePanel.active);
				}
			});

		// Maps 1 to 3 correspond to lockers 0 to 2, and a bought map hides its locker; map 0 has
		// no locker entry.
		for(int i = 1; i < 4; i++)
		{
			if(PlayerPrefs.GetInt("BoughtMap" + i) == 1)
				{ lockers[i-1].SetActive(false);}
		}

		arrowLeft.SetActive(false);
		BoughtMap[0] = 1;
		PlayerPrefs.SetInt("BoughtMap"+0, 1);

		muslicen.onClick.AddListener(() =>
			{  
				mustext.SetActive(!mustext.active);
			});

		// The saved selection is reset to the first car, matching currCar's starting value, so it
		// stays in step with the preview.
		PlayerPrefs.SetInt("currCar", 0);

		// Started by name, so this string must match the coroutine method's name.
		StartCoroutine("display");
	}

	void Update () 
	{
		if(isCarSpawned)
		{
			// The angle comes from absolute time rather than accumulated steps, so car and
			// cylinder stay in step; at Time.time = 3 both face 90 degrees.
			_car.transform.rotation = Quaternion.Euler(0, Time.time *30f, 0);
			_cylinder.transform.rotation = Quaternion.Euler(0, Time.time *30f, 0);
		}
	}

	//Заход на хтуб
	public void Click_YoutubeButton()
	{
		Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID?sub_confirmation=1");
	}

	//Улучшение скорости машины
	public void SpeedUpGrade()
	{
		// Cost is the current max speed times 10, and money must exceed it strictly. Example: max
		// speed 40 costs 400, needs 401 or more, raises the speed to 45 and shows 450 as the next
		// cost.
		if(PlayerPrefs.GetInt("money") > PlayerPrefs.GetInt("MaxSpeedCar" + currCar) * 10 && PlayerPrefs.GetInt("GraidCountSpeed" + currCar) < 5)
		{
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - (PlayerPrefs.GetInt("MaxSpeedCar" + currCar) * 10));
			PlayerPrefs.SetInt("MaxSpeedCar" + currCar, PlayerPrefs.GetInt("MaxSpeedCar" + currCar) + 5);
			PlayerPrefs.SetInt("GraidCountSpeed" + currCar, PlayerPrefs.GetInt("GraidCountSpeed" + currCar) + 1);

			// The label shows the price of the next upgrade, using the same formula as Display.
			Text_speed.text = ((PlayerPrefs.GetInt("MaxSpeedCar" + currCar) * 10f)).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
		}
	}

	//Улучшение ускорения машины
	public void AccelerationUpGrade()
	{
		// Cost is acceleration times 100 and each purchase adds 1: acceleration 3 costs 300,
		// becomes 4, and 400 is shown next. Handling and prestige follow the same rule.
		if(PlayerPrefs.GetInt("money") > (PlayerPrefs.GetInt("AccelerationCar" + currCar) * 100) && PlayerPrefs.GetInt("GraidCountAcceleration" + currCar) <5)
		{
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - (PlayerPrefs.GetInt("AccelerationCar" + currCar) * 100));
			PlayerPrefs.SetInt("AccelerationCar" + currCar, PlayerPrefs.GetInt("AccelerationCar" + currCar) +1);
			PlayerPrefs.SetInt("GraidCountAcceleration" + currCar, PlayerPrefs.GetInt("GraidCountAcceleration" + currCar) + 1);

			Text_acceleration.text = ((PlayerPrefs.GetInt("AccelerationCar" + currCar) * 100f)).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
		}
	}

	//Улучшение управляемости машины
	public void HandlingUpGrade()
	{
		if(PlayerPrefs.GetInt("money") > (PlayerPrefs.GetInt("HandlingCar" + currCar) * 100) && PlayerPrefs.GetInt("GraidCountHandling" + currCar) <5)
		{
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - (PlayerPrefs.GetInt("HandlingCar" + currCar) * 100));
			PlayerPrefs.SetInt("HandlingCar" + currCar, PlayerPrefs.GetInt("HandlingCar" + currCar) +1);
			PlayerPrefs.SetInt("GraidCountHandling" + currCar, PlayerPrefs.GetInt("GraidCountHandling" + currCar) + 1);

			Text_maneuver.text = ((PlayerPrefs.GetInt("HandlingCar" + currCar) * 100f)).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
		}
	}

	//Улучшение престижа машины
	public void PrestigeUpGrade()
	{
		if(PlayerPrefs.GetInt("money") > (PlayerPrefs.GetInt("PrestigeCar" + currCar) * 100) && PlayerPrefs.GetInt("GraidCountPrestige" + currCar) <5)
		{
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - (PlayerPrefs.GetInt("PrestigeCar" + currCar) * 100));
			PlayerPrefs.SetInt("PrestigeCar" + currCar, PlayerPrefs.GetInt("PrestigeCar" + currCar) +1);
			PlayerPrefs.SetInt("GraidCountPrestige" + currCar, PlayerPrefs.GetInt("GraidCountPrestige" + currCar) + 1);

			Text_prestige.text = ((PlayerPrefs.GetInt("PrestigeCar" + currCar) * 100f)).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
		}
	}

	//Спавн машины
	public void SpawnCar()
	{
		// Only one cylinder is kept; after DestroyCar, Unity treats the destroyed object as null,
		// so a new one is made.
		if(_cylinder == null)
			_cylinder = Instantiate(Cylinder);

		_car = Instantiate(car[currCar]);
		// The preview is a copy of the playable prefab, so its controller is disabled to keep it
		// from reading input or moving. Both arm objects are hidden, so arm must hold at least two
		// entries.
		_car.GetComponent<PlayerMotoController>().arm[0].SetActive(false);
		_car.GetComponent<PlayerMotoController>().arm[1].SetActive(false);
		_car.GetComponent<PlayerMotoController>().enabled = false;

		isCarSpawned = true;

	}

	//Уничтожение
	public void DestroyCar()
	{
		Destroy(_cylinder);
		Destroy(_car);
		isCarSpawned = false;

	}
	//Покупка новой машины
	public void BuyACar()
	{

		// Unlike the upgrades, this compare is inclusive, so money exactly equal to the price is
		// enough.
		if(PlayerPrefs.GetInt("money") >= carCost[currCar])
		{
			BoughtCar[currCar] = 1;
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - carCost[currCar]);
			LockPanel.SetActive(false);
			btn_next.SetActive(true);
			// Saving currCar here makes the newly bought car the one the next scene reads.
			PlayerPrefs.SetInt("currCar", currCar);
			PlayerPrefs.SetInt("BoughtCar" + currCar, 1);
		}
	}

	//Смена на следующую машину
	public void Next()
	{
		// Stepping stays within the car array; at the last index nothing is spawned, but the
		// arrows below are still refreshed.
		if(currCar < car.Length-1)
		{
			// Only the car is swapped; the cylinder stays because SpawnCar reuses it.
			Destroy(_car.gameObject);
			currCar++;
			SpawnCar();
			Display();
			// A locked car closes the upgrade panel, shows its price and hides btn_next, while an
			// owned car becomes the saved selection. Browsing locked cars therefore leaves
			// "currCar" on the last owned car visited.
			if(PlayerPrefs.GetInt("BoughtCar" + currCar) == 0)
			{
				GradePanel.SetActive(false);
				LockPanel.SetActive(true);
				CarCost.text = carCost[currCar].ToString();
				btn_next.SetActive(false);
			}
			else
			{
				LockPanel.SetActive(false);
				btn_next.SetActive(true);
				PlayerPrefs.SetInt("currCar", currCar);
			}
		}
		// Each arrow shows only where another car exists: with ten cars, index 9 hides the right
		// arrow and index 0 hides the left.
		if(currCar == car.Length - 1)
			arrowRight.SetActive(false);
		else
			arrowRight.SetActive(true);

		if(currCar == 0)
			arrowLeft.SetActive(false);
		else
			arrowLeft.SetActive(true);
	}

	//Смена на предыдущую машину
	public void Prev()
	{
		// Mirrors Next while stepping backwards, with the same lock handling.
		if(currCar > 0)
		{
			Destroy(_car.gameObject);
			currCar--;
			SpawnCar();
			Display();
			if(PlayerPrefs.GetInt("BoughtCar" + currCar) == 0)
			{
				GradePanel.SetActive(false);
				LockPanel.SetActive(true);
				CarCost.text = carCost[currCar].ToString();
				btn_next.SetActive(false);
			}
			else
			{
				LockPanel.SetActive(false);
				btn_next.SetActive(true);
				PlayerPrefs.SetInt("currCar", currCar);
			}
		}
		if(currCar == car.Length - 1)
			arrowRight.SetActive(false);
		else
			arrowRight.SetActive(true);

		if(currCar == 0)
			arrowLeft.SetActive(false);
		else
			arrowLeft.SetActive(true);
	}

	/// <summary>
	/// Refreshes the labels every half second by calling Display and then starting itself again, so
	/// it keeps repeating while this object runs coroutines.
	/// </summary>
	IEnumerator display ()
	{
		yield return new WaitForSeconds(0.5f);
		Display();
		StartCoroutine("display");
	}

	void Display()
	{
		// Price labels use the same multipliers as the upgrade methods: speed times 10, the other
		// stats times 100.
		Text_speed.text = ((PlayerPrefs.GetInt("MaxSpeedCar" + currCar) * 10f)).ToString();
		Text_acceleration.text = ((PlayerPrefs.GetInt("AccelerationCar" + currCar) * 100f)).ToString();
		Text_maneuver.text = ((PlayerPrefs.GetInt("HandlingCar" + currCar) * 100f)).ToString();
		Text_prestige.text = ((PlayerPrefs.GetInt("PrestigeCar" + currCar) * 100f)).ToString();
		Text_money.text = PlayerPrefs.GetInt("money").ToString();

		// A stat shows "(max)" once exactly five upgrades have been bought, the same limit the
		// upgrade methods check.
		if(PlayerPrefs.GetInt("GraidCountSpeed" + currCar) != 5)
		{
			_speed.text = PlayerPrefs.GetInt("MaxSpeedCar" + currCar).ToString();
		}
		else
		{
			_speed.text = PlayerPrefs.GetInt("MaxSpeedCar" + currCar).ToString() + "(max)";
		}
		if(PlayerPrefs.GetInt("GraidCountAcceleration" + currCar) != 5)
		{
			_acceleration.text = PlayerPrefs.GetInt("AccelerationCar" + currCar).ToString();
		}
		else
		{
			_acceleration.text = PlayerPrefs.GetInt("AccelerationCar" + currCar).ToString() + "(max)";
		}
		if(PlayerPrefs.GetInt("GraidCountHandling" + currCar) != 5)
		{
			_handleability.text = PlayerPrefs.GetInt("HandlingCar" + currCar).ToString();
		}
		else
		{
			_handleability.text = PlayerPrefs.GetInt("HandlingCar" + currCar).ToString() + "(max)";
		}
		if(PlayerPrefs.GetInt("GraidCountPrestige" + currCar) != 5)
		{
			_prestige.text = PlayerPrefs.GetInt("PrestigeCar" + currCar).ToString();
		}
		else
		{
			_prestige.text = PlayerPrefs.GetInt("PrestigeCar" + currCar).ToString() + "(max)";
		}
	}

	//Кнопка играть
	public void Game()
	{

		// Loads the scene at build index 1, then records a play event.
		Application.LoadLevel(1);
		(FindObjectOfType(typeof(LANRIDORFlurry)) as LANRIDORFlurry).pSetEventStr("Tap Play Game");
	}

	//Режим игры 
	public void	GameMode(int n)
	{
		PlayerPrefs.SetInt("GameMode", n);
	}

	//Кнопка выхода
	public void Close()
	{
		Application.Quit();
	}

	//Покупка новой карты
	public void BuyAMap(int numberMap)
	{
		// The compare is inclusive, as in BuyACar. buyBtn is offset by one, so map 1 uses
		// buyBtn[0].
		if(mapCost[numberMap] <= PlayerPrefs.GetInt("money"))
		{
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - mapCost[numberMap]);
			PlayerPrefs.SetInt("BoughtMap" + numberMap, 1);
			buyBtn[numberMap-1].SetActive(false);
		}
	}

	public void SetMap(int map)
	{
		// Only owned maps start a game: the choice is saved as "currmap", and the Canvas child
		// named Panel is shown before Game loads the scene.
		if(PlayerPrefs.GetInt("BoughtMap" + map) == 1)
		{
			PlayerPrefs.SetInt("currmap", map);
			GameObject.Find("Canvas").transform.Find("Panel").gameObject.SetActive(true);
			Game();
		}
	}

}
