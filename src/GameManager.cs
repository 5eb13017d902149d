/*
 * Runs one ride: Start spawns the bike chosen in PlayerPrefs and loads its stored stats, then
 * Scorer ticks every 0.1 s to refresh the speed, distance and score labels. Overtaking queues a
 * bonus that Scorer pays out, scaled by the time spent at top speed, while Update fades and lifts
 * the "+" combo label. Loose shows the result panel, credits money to PlayerPrefs and starts
 * timers that reveal the buttons and then freeze time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	//Машины
	[Header("Машины Игрока")]
	public GameObject[] PlayerCars;

	//Иконки Панели
	[Header("Иконка Скорости")]
	public Text Speed_icone;
	[Header("Иконка Дистанции")]
	public Text Distance_icone;
    [Header("Иконка Очков")]
	public Text Score_icone;
    [Header("Иконка Комбо")]
	public Text Combo_icone;

    //Иконки экрана победы
    [Header("Иконка общий счет")]
    public Text totalScore;
    [Header("Иконка Дистанции")]
	public Text totaltDist;
    [Header("Иконка очков обгонов")]
	public Text TextOverTakes;
    [Header("Иконка заработанных денег")]
	public Text earnMoney;

	//Панели
	[Header("Панели")]
	public GameObject panel_Game;
	public GameObject panel_Win;

	//Кнопки С Задержкой
	[Header("Кнопки С Задержкой")]
	public GameObject btn_menu;
	public GameObject btn_replay;
	public GameObject btn_Earn;

	//Кровь
	public GameObject blood;

	/// <summary>
	/// Set in Start; Scorer and Loose read them, so they assume Start has already run.
	/// </summary>
	private GameObject player;
	private PlayerMotoController pl_controller;

	public Text doubleMoney;

	//Бонус поинтов если скорость выше максимальной
	private bool HightSpeed;
	/// <summary>
	/// Seconds spent at top speed without a break, grown by 0.1 per Scorer tick and reset to 0 when
	/// speed drops; it multiplies the overtake bonus.
	/// </summary>
	private float _hightSpeed;

	//Бони за обгон
	private int AdditionalScore;
	/// <summary>
	/// Opacity and y position of the "+" label; Scorer resets them to 255 and -200, and Update
	/// fades and lifts the label from there.
	/// </summary>
	private byte alpha;
	private float pos;

	//Итоги если Фейл
	private float totalDistance;
	private float totalscore;
	private int CloseOvertakes;
	private int totalMoney;

	public GameObject doublemoneytext;

    //Проверка кнопок
    public bool f;
    public bool s;
    public bool r;
    public bool l;
    //============================

    //Спавн мото
    void Start () {
		// Delay sets the time scale to 0 on a loss, and that value carries over when a scene is
		// reloaded.
		Time.timeScale = 1.0f;
		player = Instantiate(PlayerCars[PlayerPrefs.GetInt("currCar")],new Vector3(0,0,10), Quaternion.identity);
		pl_controller = player.GetComponent<PlayerMotoController>(); 
		//========УСТАНОВКА ПАРАМЕТРОВ
		pl_controller.maxSpeed = PlayerPrefs.GetInt("MaxSpeedCar" + PlayerPrefs.GetInt("currCar"));
		pl_controller.acceleration = PlayerPrefs.GetInt("AccelerationCar" + PlayerPrefs.GetInt("currCar"));
		pl_controller.handling = PlayerPrefs.GetInt("HandlingCar" + PlayerPrefs.GetInt("currCar"));
		pl_controller.prestige = PlayerPrefs.GetInt("PrestigeCar" + PlayerPrefs.GetInt("currCar"));

		StartCoroutine("Scorer");
    }

	//Очки
    IEnumerator Scorer()
    {
		//Очки выдаются за гонку, при максимальной скорости - бонус
        yield return new WaitForSeconds(0.1f);

        // Each tick at or above maxSpeed adds 0.1 to the multiplier, so after about 2 s at top
        // speed a pending 100-point overtake pays about 200 points.
        if (pl_controller.speed >= pl_controller.maxSpeed)
        {
			HightSpeed = true;
			_hightSpeed += 0.1f;
            Score_icone.text = Mathf.Round(player.transform.position.z * pl_controller.prestige + totalscore).ToString();
			if (AdditionalScore != 0)
			{
				totalscore += AdditionalScore * _hightSpeed;
				Combo_icone.text = "+" + (Mathf.Round(AdditionalScore * _hightSpeed)).ToString();
				Combo_icone.GetComponent<RectTransform> ().localPosition = new Vector3 (0, -100, 0);
				Combo_icone.GetComponent<Text> ().color = new Color32 (247, 99, 0, 255);
				alpha = 255;
				pos = -200;
			}
			// The pending bonus is cleared only here, so an overtake made below top speed waits
			// until top speed is reached.
			AdditionalScore = 0;
        }
		else
		{
			_hightSpeed = 0;
			Score_icone.text = Mathf.Round(player.transform.position.z * pl_controller.prestige + totalscore).ToString();
		}
		totalDistance = player.transform.position.z;
		// Shown speed is the controller speed plus 24; for distance, z = 1234 gives 12.34, rounded
		// to 12, then shown as 1.2 Km.
		Speed_icone.text = Mathf.RoundToInt(pl_controller.speed+24).ToString() +" Km/h";
		Distance_icone.text = ((Mathf.Round(player.transform.position.z/100))/10).ToString() + " Km";
        // Restarting itself keeps the loop going every 0.1 s; once the time scale is 0 the wait
        // never ends.
        StartCoroutine("Scorer");
    }

	//обгоны
	public void Overtaking()
	{
		// Sets rather than adds, so several overtakes before the next paying tick give one bonus,
		// though each one counts toward CloseOvertakes.
		AdditionalScore = 100;
		CloseOvertakes ++;
	}

	//Анимация плюсика за обгон
    void Update()
    {
        //Анимация надписи "+" 
        if (Combo_icone.GetComponent<Text>().color.a > 0)
        {
            // alpha is a byte, so each frame lowers opacity by 1/255 while the label rises 100
            // units per second.
            alpha -= 1;
            pos += Time.deltaTime * 100;
            Combo_icone.GetComponent<Text>().color = new Color32(247, 99, 0, alpha);
            Combo_icone.GetComponent<RectTransform>().localPosition = new Vector3(0, pos, 0);

    }
    }

	//Проигрышь и счет
	public void Loose()
	{
		panel_Game.SetActive(false);
		panel_Win.SetActive(true);
		blood.SetActive(true);
		totalScore.text = Mathf.Round(player.transform.position.z * pl_controller.prestige + totalscore).ToString(); //Вывод набранных очков
		totaltDist.text = ((Mathf.Round(totalDistance/100))/10).ToString();
		TextOverTakes.text = CloseOvertakes.ToString();
		// Money is (z × (controller prestige + stored prestige) + map index + 1 + bonus score) /
		// 200, rounded; z 1000, both prestiges 2, map 0 and no bonus give 4001/200 = 20.
		totalMoney = Mathf.RoundToInt((player.transform.position.z * (pl_controller.prestige + PlayerPrefs.GetInt("PrestigeCar" + PlayerPrefs.GetInt("currCar"))) + 
		                               (PlayerPrefs.GetInt("currmap") + 1) + totalscore)/200);
		earnMoney.text = totalMoney.ToString();
		PlayerPrefs.SetInt ("money", totalMoney + PlayerPrefs.GetInt ("money")); //Подсчет денег и установка в иконке
		// OpenBtn waits 2.0 s and Delay 2.2 s of scaled time, so the buttons appear before time
		// freezes.
		StartCoroutine ("OpenBtn");
		StartCoroutine ("Delay"); // Стоп игра
	}
	
	//Двойные деньги
	public void DoubleMoney()
	{
		doublemoneytext.SetActive (true);
		// Credits totalMoney a second time, so the ride pays double.
		PlayerPrefs.SetInt ("money", totalMoney + PlayerPrefs.GetInt ("money"));
		doubleMoney.text = "+" + totalMoney.ToString() + "\nTotal: " + (2 * totalMoney) .ToString();
	}

	//Задержка счета при проигрыше
	IEnumerator Delay()
	{
		yield return new WaitForSeconds (2.2f);
		Time.timeScale = 0f;
	}

	public void Replay()
	{
		Application.LoadLevel (1);
	}

	public void Menu()
	{
		Application.LoadLevel (0);
	}

	public void TimeSetter(int t)
	{
		Time.timeScale = t;
	}

    //Тест кнопок
     public void F(bool b)
    {
        f = b;
    }

    public void S(bool b)
    {
        s = b;
    }

    public void R(bool b)
    {
        r = b;
    }
 
    public void L(bool b)
    {
        l = b;
    }

	//Открытие кнопок при проигрыше с задержкой
	IEnumerator OpenBtn()
	{
		yield return new WaitForSeconds (2.0f);
		btn_menu.SetActive (true);
		btn_replay.SetActive (true);
		btn_Earn.SetActive (true);
	}
}
