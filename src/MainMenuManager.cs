/*
 * Drives the main menu scene. Awake registers the manager as instance and loads the saved profile
 * into static player data and the name, level, coin, gem and stamina labels. It may then open the
 * seven-day login panel or spawn the tutorial, and finally replaces English labels. Panel buttons
 * toggle their GameObjects, play the press sound and, in several cases, first call an IAPControl
 * ad method. Currency changes go through the Update methods, which write the profile and refresh
 * the label. Pause and quit schedule reminders through Notification, and resuming cancels them.
 */
using UnityEngine;

using UnityEngine.UI;

using System.Collections;



public class MainMenuManager : MonoBehaviour

{
    /// <summary>
    /// Overwritten by each MainMenuManager that wakes, with no check for an existing one.
    /// </summary>
    public static MainMenuManager instance;
	[SerializeField] private GameObject uiSkill;



	[SerializeField] private GameObject uiInventory;



	[SerializeField] private GameObject uiShop;

	

	[SerializeField] private GameObject uiCraft;



	[SerializeField] private GameObject uiConfirmExit;



	[SerializeField] private GameObject uiReward;



	[SerializeField] private GameObject uiSpin;



	[SerializeField] private GameObject uiLogin7Day;



	[SerializeField] private Transform _enviroment;



	[SerializeField] private Text txtName;



	[SerializeField] private Text txtLevel;



	[SerializeField] private Text txtCoin;



	[SerializeField] private Text txtGem;
	
	[SerializeField] public  Text txtStamina;



	[SerializeField] private GameObject popupNoti;



  	[SerializeField] private Animator compass_Animator;



	/// <summary>
	/// Every menu clip plays through this one source, so starting a new clip cuts off the one that
	/// was playing.
	/// </summary>
	[SerializeField] private AudioSource audio;



	[SerializeField] private AudioClip audioPress;



	[SerializeField] private AudioClip audioFight;



	[SerializeField] private AudioClip audioClickItem;



	[SerializeField] private AudioClip audioEquipItem;



	[SerializeField] private AudioClip audioUnEquipItem;



	[SerializeField] private AudioClip audioOpenChest;

    [SerializeField] private AudioClip audioItemOpening;
    public PassiveUpgrade passiveData;



	[SerializeField] private AudioClip audioNotEnough;
	
	/// <summary>
	/// Index 0 is the inventory dot and index 1 the skill dot, so the array needs at least two
	/// entries.
	/// </summary>
	[SerializeField] private GameObject[] listRedDotButton;//red dot

	[SerializeField] private GameObject noInternetPopup;



	

	private void Awake()
    {
        instance = this;
        Init();
        // Both passes match exact English text, so a label that has already been replaced is left
        // alone by any later call.
        ChangeUI();
        ChangeUIConfirmExit();
    } 



	private void Start()

	{
		ScaleBackGround();
		ShowRedDotSkill();//show red dot Skill
		ShowRedDotInventory();//show red dot Inventory
		if (TutorialManager.Instance != null) TutorialManager.Instance.SetCanvasMainMenu();//show a tutorial still alive
	}


	private void Update()
	{

		// On Android the back button arrives as Escape, so it leads to the same exit flow as the
		// exit button.
		if (Input.GetKeyDown(KeyCode.Escape))

		{

			Debug.Log("打开退出游戏");

			ButtonConfirmExit(true);

		}

	}

	
	
	//Check red dot inventory
	public void ShowRedDotInventory(){
		if (PlayerProfile.CheckNewItemInventory()){
			listRedDotButton[0].SetActive(true);
		}else{
			listRedDotButton[0].SetActive(false);
		}
	}

	//Check red dot Skill
	public void ShowRedDotSkill(){
		// The skill dot lights if either a passive or a skill upgrade is possible.
		if (PlayerProfile.CheckCanUpgradePassive()||PlayerProfile.CheckCanUpgradeSkill()){
			listRedDotButton[1].SetActive(true);
		}else{
			listRedDotButton[1].SetActive(false);
		}
	}


	public void ClickPlayAdventure()
	{
		Debug.Log("点击冒险");
		IAPControl.instance.ShowNativePosAd4(40);
		compass_Animator.Play("Clicked", 0, 0);
		
		StartCoroutine(PlayAdventure());
	}



	IEnumerator PlayAdventure()
	{
		PlayAudioFight();

		// The map selector opens one second after the fight sound and the compass Clicked
		// animation start.
		yield return new WaitForSeconds(1f);

		SelectMapPanel.instance.EnableSelectMap(true);
	}

    public void ClickUISkill(bool check)
	{
		Debug.Log("打开技能");
		// The ad call runs whether check opens or closes the panel.
		IAPControl.instance.ShowNativePosAd3(40);
		uiSkill.SetActive(check);

		PlayAudioButton();

	}
	public void CloseNoInternet(){
		// Closes the skill and inventory panels along with the popup, leaving the bare menu.
		uiSkill.SetActive(false);
		uiInventory.SetActive(false);
		noInternetPopup.SetActive(false);
	}

	public void ClickUIInventory(bool check)
	{
		Debug.Log("打开背包");
		IAPControl.instance.ShowNativePosAd3(40);
		uiInventory.SetActive(check);

		PlayAudioButton();
	}



	public void ClickUIShop(bool check)
	{
		Debug.Log("打开商店");

		uiShop.SetActive(check);

		PlayAudioButton();
        // The shop click is recorded in the profile only when the shop opens, not when it closes.
        if (check == true)
        {
            PlayerProfile.UpdateFBClickShop();

        }



	}

	public void ClickIconStamina()
	{
		Debug.Log("打开IconStamina");

		// Opens the shop directly on tab 2; the coin icon uses 4 and the gem icon 3. None of the
		// three icon handlers plays the press sound.
		uiShop.SetActive(true);

		UIShopManager.instance.ButtonType(2);
	}
	public void ClickIconCoin()
	{
		Debug.Log("打开IconCoin");

		uiShop.SetActive(true);

		UIShopManager.instance.ButtonType(4);
		
	}

	public void ClickIconGem()
	{
		Debug.Log("打开IconGem");

		uiShop.SetActive(true);

		UIShopManager.instance.ButtonType(3);
	}



	public void ClickUICraft(bool check)

	{

		Debug.Log("打开炼造");
  		IAPControl.instance.ShowNativePosAd3(40);
		uiCraft.SetActive(check);

		PlayAudioButton();

	}



	private void Init()
	{
		// NeverSleep keeps the screen on in the menu.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        GamePlayManager.listMaps = PlayerProfile.GetMaps();
		// Must run before the level label below reads PlayerStats.playerData.level.
		PlayerStats.playerData = PlayerProfile.GetDataPlayer();
		PlayerProfile.GetSkills();
		PlayerProfile.GetPassives();
		txtName.text = PlayerProfile.GetName();
		SetUICoin();
		SetUIGem();
		SetUIStamina();
		txtLevel.text = "等级. " + PlayerStats.playerData.level;
		// CheckLogin7Day runs before CheckTutorial. On a first launch the tutorial flag is still
		// 0, so the login panel stays shut, and only afterwards does CheckTutorial set the flag to
		// 1.
		CheckLogin7Day();
		CheckTutorial();

	}

	private void CheckTutorial(){
		// A missing key reads as 0, so a fresh install spawns the Resources prefab UI/Tutorial
		// once and then stores 1.
		if(PlayerPrefs.GetInt("tutorial") == 0){
			Instantiate(Resources.Load<GameObject>("UI/Tutorial"));
			PlayerPrefs.SetInt("tutorial",1);
		}
	}


	private void CheckLogin7Day()

	{

		// Opens only once the tutorial flag is set and PlayerProfile.CheckClaimedLogin returns
		// false.
		if (PlayerPrefs.GetInt("tutorial") != 0 && !PlayerProfile.CheckClaimedLogin())

			uiLogin7Day.SetActive(true);

	}


	//////CheckCanUpgradeSkillAndPassive
	public void SetUICoin()

	{
		
		  var  coin = PlayerProfile.GetCoin();

        txtCoin.text = NumberFormat.Convert(coin.ToString());
		// Recomputes the skill dot on each coin refresh, so every coin change made through
		// UpdateCoin updates it as well.
		ShowRedDotSkill();//show red dot Skill
	}



	public void UpdateCoin(int amount)

	{

		// A zero amount is skipped entirely, with no profile write and no label refresh; negative
		// amounts are passed to the profile as they are.
		if (amount != 0)
		{
			PlayerProfile.AddCoin(amount);

			SetUICoin();
		}

	}

	public void UpdateGem(int amount)

	{

		if (amount != 0)
		{
			PlayerProfile.AddGem(amount);

			SetUIGem();
		}

	}

	public void UpdateStamina(int amount)
	{

		if (amount != 0)
		{
			PlayerProfile.AddStamina(amount);

			SetUIStamina();
		}

	}

	public void UpdateSkillPoint(int amount)

	{

		// Unlike the other Update methods, this one has no zero check and refreshes no label or
		// red dot.
		PlayerProfile.AddSkillPoint(amount);

	}



	public void SetUIGem()

	{
		var gem = PlayerProfile.GetGem();
		txtGem.text = NumberFormat.Convert(gem.ToString()) + string.Empty;
	}

	public void SetUIStamina()
	{
		var stamina = PlayerProfile.GetStamina();
		// Shown against a fixed 100, so a stamina of 35 displays as 35/100; the 100 exists only in
		// this text.
		txtStamina.text = stamina + "/100";
	}


	public void CommingSoon()
	{
		
			Debug.Log("LoadingScene.instance.PopUp(敬请期待!)");
		        // Hands off to IAPControl.instance.MoreGame; LoadingScene.PopUp is not called
		        // here.
		        IAPControl.instance.MoreGame();

		PlayAudioButton();

	}



	public void PlayAudioButton()

	{

		audio.clip = audioPress;

		audio.Play();

	}



	public void PlayAudio(AudioClip clip)

	{

		// A null clip is ignored, so an unassigned Inspector slot leaves the current sound
		// playing.
		if (clip != null)

		{

			audio.clip = clip;

			audio.Play();

		}

	}



	public void PlayAudioFight()

	{

		audio.clip = audioFight;

		audio.Play();

	}



	public void PlayAudioNotEnough()

	{

		if (audioNotEnough != null)

		{

			audio.clip = audioNotEnough;

			audio.Play();

		}

	}



	public void PlayAudioOpenChest()

	{

		if (audioOpenChest != null)

		{

			audio.clip = audioOpenChest;

			audio.Play();

		}

	}

    public void PlayAudioOpenItem()

    {

        if (audioItemOpening != null)

        {

            audio.clip = audioItemOpening;

            audio.Play();

        }

    }

    private void OnApplicationQuit()

	{

		PlayerProfile.UpdateFBLifeTime("quit_game");

		// Both quit and pause schedule the full reminder set through
		// Notification.NotifiWhenQuitGame.
		Notification.NotifiWhenQuitGame();

	}



	void OnApplicationPause(bool pause)

	{

		if (pause)

		{

			PlayerProfile.UpdateFBLifeTime("pause_game");

			Notification.NotifiWhenQuitGame();

		}

		else

		{

			// On resume, resets TapToStart.timeStartPlay to the current time and cancels every
			// pending reminder through the notification library.
			TapToStart.timeStartPlay = Time.time;

			Notification.CancelAll();

		}

	}



	private void ScaleBackGround()

	{

		// Only wide screens are stretched: 2340x1080 gives about 2.17 and a scale of 1.1, while
		// 1920x1080 gives about 1.78 and leaves the scale unchanged.
		float scale = (float)Screen.width / Screen.height;

		if (scale > 2.0f)

			_enviroment.localScale = new Vector3(1.1f, 1f, 1f);

		else if (scale > 1.8f)

			_enviroment.localScale = new Vector3(1.05f, 1f, 1f);

	}



	public void Notifi(string title, string content)

	{

		popupNoti.gameObject.SetActive(true);

		// Child 0 and child 1 of the popup must each carry a Text, for the title and the content
		// in that order.
		popupNoti.transform.GetChild(0).GetComponent<Text>().text = title;

		popupNoti.transform.GetChild(1).GetComponent<Text>().text = content;

	}



	public void CloseNoti()

	{

		popupNoti.gameObject.SetActive(false);

		PlayAudioButton();

	}



	public void AudioClickItem()

	{

		PlayAudio(audioClickItem);

	}



	public void AudioEquipItem()

	{

		PlayAudio(audioEquipItem);

	}



	public void AudioUnEquipItem()

	{

		PlayAudio(audioUnEquipItem);

	}



	public void ButtonConfirmExit(bool check)

	{

		// Only the log depends on check. OnExit and the press sound run either way, and
		// uiConfirmExit is never toggled here.
		if (check)

			Debug.Log("打开退出窗口");
	
		IAPControl.instance.OnExit();

		PlayAudioButton();

	}



	public void ExitGame()

	{

		Application.Quit();

	}



	public void ButtonReward(bool check)

	{

		if (check)

			Debug.Log("打开看视频拿奖励窗口");

		uiReward.SetActive(check);

		PlayAudioButton();

	}



	public void ButtonSpin(bool check)

	{

		if (check)

			Debug.Log("打开转盘窗口");

		uiSpin.SetActive(check);

		PlayAudioButton();
	}



	public void ButtonLogin7Day(bool check)

	{

		if (check)

			Debug.Log("打开七天奖励");

		uiLogin7Day.SetActive(check);

		PlayAudioButton();

	}

	public void ButtonCraftFromInventory(BaseItem item){
		Debug.Log("打开CraftFromInventory");
		uiInventory.SetActive(false);
		// The craft panel is activated before the item is passed, so its first-activation Awake
		// and OnEnable have already run when UICraftManager receives the item.
		uiCraft.SetActive(true);
		uiCraft.GetComponent<UICraftManager>().ButtonClickCraftFromInventory(item);
	}
	
  private void ChangeUI()
        {
            // Scans every Text three parents above the name label's parent; this overload skips
            // Texts on inactive GameObjects.
            Text[] allChildren = txtName.gameObject.transform.parent.gameObject.transform.parent.transform.parent.GetComponentsInChildren<Text>();
            foreach (Text child in allChildren)
            {
                if (child.GetComponent<Text>() != null)
                {
                    // Only objects named "Text" whose text exactly matches one of these English
                    // labels are swapped; any other name, text or casing stays.
                    if (child.gameObject.name == "Text" && child.GetComponent<Text>().text == "INVENTORY")
                    {
                        child.GetComponent<Text>().text = "背包";
                    }
                    else if (child.gameObject.name == "Text" && child.GetComponent<Text>().text == "SKILL")
                    {
                        child.GetComponent<Text>().text = "技能";
                    }
                    else if (child.gameObject.name == "Text" && child.GetComponent<Text>().text == "CRAFT")
                    {
                        child.GetComponent<Text>().text = "炼造";
                    }
                    else if (child.gameObject.name == "Text" && child.GetComponent<Text>().text == "SHOP")
                    {
                        child.GetComponent<Text>().text = "商店";
                    }
                    else if (child.gameObject.name == "Text" && child.GetComponent<Text>().text == "ADVENTURE")
                    {
                        child.GetComponent<Text>().text = "冒险";
                    }
                    else if (child.gameObject.name == "Text" && child.GetComponent<Text>().text == "CHALLENGE")
                    {
                        child.GetComponent<Text>().text = "更多精彩";
                    }
                }
            }
        }

        private void ChangeUIConfirmExit()
        {
            // Matches by object name and exact text, and, as above, Texts on inactive objects are
            // not returned.
            Text[] allChildren = uiConfirmExit.gameObject.transform.GetComponentsInChildren<Text>();
            foreach (Text child in allChildren)
            {

                if (child.GetComponent<Text>() != null)
                {
                    if (child.gameObject.name == "Title" && child.GetComponent<Text>().text == "CONFIRM")
                    {
                        child.GetComponent<Text>().text = "通知";
                    }
                    else if (child.gameObject.name == "Content" && child.GetComponent<Text>().text == "DO YOU REALLY WANT TO EXIT?")
                    {
                        child.GetComponent<Text>().text = "你是否要退出游戏?";
                    }
              
                }
            }
        }


}
