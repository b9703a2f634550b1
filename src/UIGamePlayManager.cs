/*
 * Drives the in-game screen: it spawns pooled floating numbers, counts up a match timer, swaps the
 * gameplay view for the pause, win, fail and level-up panels, fills mission results and rewards,
 * and applies sound and music switches. Awake publishes the static instance so gameplay code can
 * call it. Start then runs Init, which builds the text pools, starts the timer and reapplies the
 * saved audio switches. After that, Start rewrites English label text in the hidden panels. Most
 * public methods read shared state from singletons such as MapDetail, GamePlayManager,
 * PlayerManager and SoundManager rather than taking it as arguments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIGamePlayManager : MonoBehaviour
{
	[SerializeField] GameObject UIGamePlay, UIEndGame, UIFailedGame, UIPauseGame, UIWarning;
	[SerializeField] GameObject UIProgressMapBar, UIBossHeathBar;
	[SerializeField] private Image bossHealthBar;


	[SerializeField] GameObject UIMission, UIFoundItem, UIInfor, UIReward;
	[SerializeField] GameObject BtnNextPanel, BtnMain, arrow, rateGame, endMap30;
	[SerializeField] Transform BtnSound, BtnMusic;

	/// <summary>
	/// Each array is indexed by a mission's slot index. It must hold at least as many entries as
	/// the missions shown, because UpdateEachMission and UpdateEachMissionFailed index it directly.
	/// </summary>
	[SerializeField] Text[] listTextMission, listTextMissionFailed;
	[SerializeField] Text textCurLevel, textExpReward, textChapterName, textChapterNameFailed, textCoinReward, textGemReward, textCoinRewardFailed, textGemRewardFailed;
	[SerializeField] GameObject[] listStarGold, listStarFailed;
	/// <summary>
	/// NextPanelEndGame reads this list to fill the found-item icons: the icon sprite comes from
	/// img, and star sets how many star children are switched on.
	/// </summary>
	public List<ItemReward> listItemReward = new List<ItemReward>();
	[SerializeField] Image imgBarEXP;

	public GameObject wingWin;

	/// <summary>
	/// Set in Awake with no duplicate check, so the most recently awoken manager is the one other
	/// scripts reach.
	/// </summary>
	public static UIGamePlayManager instance;

	//pop text
    [SerializeField]
    Transform poolParent;
    [SerializeField] GameObject floatingText;
    [SerializeField] GameObject floatingTextCrit;

    [SerializeField] Color pop_colorBlock, pop_colorPlayer, pop_colorEnemy, pop_colorCoin, pop_colorHealth;
    [SerializeField] int pop_sizePlayer, pop_sizeBlock, pop_sizeEnemy, pop_sizeCoin, pop_sizeHealth;
    [SerializeField] Font pop_fontCoin, pop_fontBlock, pop_fontEnemy, pop_fontPlayer, pop_fontHealth;

	//combo
    [SerializeField] GameObject comboAttack;
    [SerializeField] Text textComboAttack;

    //level up panel
    [SerializeField] GameObject levelUpPanel;
    [SerializeField] Text txtLevel;
	[SerializeField] Text txtAttack;
	[SerializeField] Text txtHealth;
	[SerializeField] Text txtArmor;
	[SerializeField] Text txtSkillPoint;

	[SerializeField] Text time;
	/// <summary>
	/// The number of seconds the timer has counted. Seeding it with a higher value makes the
	/// display continue from there.
	/// </summary>
	public int curTime = 0;

	/// <summary>
	/// Runs before any Start, so other scripts can use instance from their own Start.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		// Init runs before the label rewrite. It needs PoolManager.instance and SoundManager to be
		// ready by this point.
		Init();

		// The replacements run on text already in each panel. Plain-text matching means "ATTACK"
		// inside a longer label is also replaced.
		ChangeUI(UIReward);
		ChangeUI(UIFailedGame);
		ChangeUI(UIFoundItem);
		ChangeUI(UIEndGame);
		ChangeUI(levelUpPanel);
		ChangeUI(UIWarning);
		ChangeUI(UIMission);
	}

	#region FloatingPop
    public void FloatingPopPlayer(Vector2 pos, string textPop)
    {
        // The pop's y position is a random world height, not an offset from pos.y. Only the
        // caller's x position is used.
        float yHeight = Random.Range(1f, 2.5f);
        PopUp(pos, textPop, pop_colorPlayer, pop_sizePlayer, pop_fontPlayer, yHeight);
    }

    public void FloatingPopPlayerBlock(Vector2 pos, string textPop)
    {
        // The block pop always appears at height 3 so it stands apart from the randomly placed
        // damage numbers.
        PopUp(pos, textPop,pop_colorBlock, pop_sizeBlock, pop_fontBlock, 3f);
    }

    public void FloatingPopEnemy(Vector2 pos, string textPop)
    {
        float yHeight = Random.Range(1f, 2.5f);
        PopUp(pos, textPop, pop_colorEnemy ,  pop_sizeEnemy, pop_fontEnemy, yHeight);
    }

    public void FloatingPopCoin(Vector2 pos, string textPop)
    {
        // Coin pops use a lower band of 0.2 to 1 so they sit under the damage numbers.
        float yHeight = Random.Range(0.2f, 1f);
        PopUp(pos, textPop, pop_colorCoin, pop_sizeCoin, pop_fontCoin, yHeight);
    }

    public void FloatingPopHealth(Vector2 pos, string textPop)
    {
        float yHeight = Random.Range(1f, 2.5f);
        PopUp(pos, textPop, pop_colorHealth,pop_sizeHealth, pop_fontHealth, yHeight);
    }

    /// <summary>
    /// Takes a pooled floating text at z -5, then restyles the Text on its first child. Because the
    /// pool reuses objects, the color, size, font and text are set on every call. If the pool
    /// returns null, nothing is shown.
    /// </summary>
    void PopUp(Vector2 pos, string textPop, Color color, int size,Font font, float yHeight)
    {
        GameObject go = PoolManager.instance.ReuseActive(floatingText, new Vector3(pos.x, yHeight, -5f), Quaternion.identity);
        if(go != null)
        {
            Text textGO = go.transform.GetChild(0).GetComponent<Text>();
            textGO.text = textPop;
            textGO.color = color;
            textGO.fontSize = size;
            textGO.font = font;
            StartCoroutine(DestroyPopUp(go));
        }
    }

    public void FloatingPopEnemyCrit(Vector2 pos, string textPop)
    {
        float yHeight = Random.Range(1f, 2.5f);
        // Unlike PopUp, this passes a Vector2, so z is 0. The crit prefab's own color, size and
        // font are left as they are.
        GameObject go = PoolManager.instance.ReuseActive(this.floatingTextCrit, new Vector2(pos.x, yHeight), Quaternion.identity);
        if (go != null)
        {
            Text text = go.transform.GetChild(0).GetComponent<Text>();
            text.text = textPop;
            StartCoroutine(DestroyPopUp(go));
        }
    }

    #endregion

    #region comboAttack
    public void UpdateComboAttack(int total)
    {
        // Rewrites the "combo" label in the parent of the counter text. After the first call the
        // word is already replaced, so later calls find nothing to change.
        ChangeUICombo(this.textComboAttack.gameObject);
        this.textComboAttack.font = MainMenuManager.instance.txtStamina.font;
        this.textComboAttack.fontSize = 36;
        // Sets the counter to the plain number, for example "7".
        this.textComboAttack.text = total + "";
    }

    public void ShowComboAttackText(bool check)
    {
        this.comboAttack.SetActive(check);
    }

    #endregion

    public void EndGame()
	{
		UIGamePlay.SetActive(false);
		UIEndGame.SetActive(true);

		textChapterName.text = MapDetail.instance.mapName;
	}

	public void FailedGame()
	{
		UIGamePlay.SetActive(false);
		UIFailedGame.SetActive(true);

		textChapterNameFailed.text = MapDetail.instance.mapName;
        
		textCoinRewardFailed.text = GamePlayManager.instance.totalCoinReward + "";
	}

   
	public void UpdateEachMission(MissionInGame missionInGame, bool isDone, int index)
	{
		Mission mission = MapDetail.instance.listMission[missionInGame.id];
		// Mission id 1 is written without its value between name1 and name2. Every other id puts
		// the value after a space.
		if (missionInGame.id != 1) {
			listTextMission[index].text = mission.name1 + " " + missionInGame.value + "" + mission.name2;
		} else {
			listTextMission[index].text = mission.name1 + "" + mission.name2;
		}
		// Only the matching star is switched on. Neither star is switched off here, so each slot
		// is expected to be filled once per result screen.
		if (isDone) {
			listStarGold [index].SetActive (true);
		} else {
			listStarFailed [index].SetActive (true);
		}
	}

	public void UpdateEachMissionFailed(MissionInGame missionInGame, int index)
	{
		Mission mission = MapDetail.instance.listMission[missionInGame.id];
		if (missionInGame.id != 1) {
			listTextMissionFailed[index].text = mission.name1 + " " + missionInGame.value + "" + mission.name2;
		} else {
			listTextMissionFailed[index].text = mission.name1 + "" + mission.name2;
		}
	}

	public void UpdateLevelEXP(int level, int expReward, int expNext, int curExp)
	{
		textCurLevel.text = "等级." + level;
		textExpReward.text = "+ " + expReward + " 经验";

		// The bar shows progress toward the next level, for example curExp 30 of expNext 120 gives
		// 0.25. If expNext is 0, the float division gives infinity or NaN instead of throwing.
		imgBarEXP.fillAmount = (float)curExp / expNext;
	}

	public void NextPanelEndGame()
	{
		UIMission.SetActive(false);
		UIInfor.SetActive(false);
		UIFoundItem.SetActive(true);
		UIReward.SetActive(true);
		BtnNextPanel.SetActive(false);
		BtnMain.SetActive(true);

		textCoinReward.text = GamePlayManager.instance.totalCoinReward + "";

		// The gem text is changed only on a level up. Otherwise it keeps whatever the panel
		// already shows.
		if(PlayerManager.instance.isLevelUp){
			textGemReward.text = 15 + "";
		}
			
		for (int i = 0; i < listItemReward.Count; i++) {
			// Child 1 of the found-item panel must contain at least one icon per reward, in order.
			// Each icon's first child objects act as stars, so a reward with star 3 switches on
			// children 0 to 2.
			Image imgIconFound = UIFoundItem.transform.GetChild(1).GetChild(i).GetComponent<Image>();
			imgIconFound.gameObject.SetActive(true);
			imgIconFound.sprite = listItemReward [i].img;
			for (int iStar = 0; iStar < listItemReward [i].star; iStar++) {
				imgIconFound.transform.GetChild (iStar).gameObject.SetActive (true);
			}
		}

		if (TutorialManager.Instance != null) {
			TutorialManager.Instance.transform.parent.gameObject.SetActive (true);
		}
	}

	public void GameMenu()
	{
		LoadingScene.instance.LoadMainMenu ();
	}

	public void PauseToGameMenu()
	{
		LoadingScene.instance.LoadMainMenu ();
	}

	public void ReplayMap()
	{
		SelectMapPanel.instance.EnableInforMap (true);
		SelectMapPanel.isClickNext = false;
	}

	public void NextMap()
	{
		// Moves the shared map index forward before the map info panel opens, so the panel is
		// opened after the change.
		GamePlayManager.curIndexMap++;
		SelectMapPanel.isClickNext = true;
		SelectMapPanel.instance.EnableInforMap (true);
	}

	public void SelectMap()
	{
		SelectMapPanel.instance.EnableSelectMap(true);
	}

	public void ShowPausePanel(bool check)
	{
		Debug.Log("点击暂停");
		IAPControl.instance.ShowNativePosAd2();
		// At timeScale 0, the WaitForSeconds calls used by the timer and by DestroyPopUp stop
		// counting, so the clock freezes and visible pops stay until play resumes.
		if(check)	Time.timeScale = 0;
		else Time.timeScale = 1;
		UIPauseGame.SetActive(check);
	}

	public void SoundOn(bool check)
	{
		if (check) {
			// A saved loudness of 0 would keep the game silent even after sound is switched on, so
			// it is reset to full volume. Turning sound off does not clear the saved loudness, so
			// the next switch-on returns to it.
			if (SoundManager.loudnessSound > 0f) {
				AudioListener.volume = SoundManager.loudnessSound;
			} else {
				AudioListener.volume = SoundManager.loudnessSound = 1f;
			}
		} else {
			AudioListener.volume = 0f;
		}

		// Child 0 of the button is the on icon and child 1 is the off icon. Exactly one is shown.
		BtnSound.GetChild(0).gameObject.SetActive(check);
		BtnSound.GetChild(1).gameObject.SetActive(!check);
		SoundManager.isSoundOn = check;
	}

	public void MusicOn(bool check)
	{
		if (check) {
			if (SoundManager.loudnessMusic > 0f) {
				SoundManager.instance.audio_BG.volume = SoundManager.loudnessMusic;
			} else {
				SoundManager.instance.audio_BG.volume = 1f;
				SoundManager.loudnessMusic = 1f;
			}
		} else {
			SoundManager.instance.audio_BG.volume = 0f;
			// Unlike sound, switching music off also clears the saved loudness, so turning it on
			// again always restores full volume 1.
			SoundManager.loudnessMusic = 0f;
		}
		BtnMusic.GetChild(0).gameObject.SetActive(check);
		BtnMusic.GetChild(1).gameObject.SetActive(!check);
		SoundManager.isMusicOn = check;
	}

	public void ActiveArrow()
	{
		arrow.SetActive(!arrow.activeSelf);
	}

	public void EnableWarning(bool check)
	{
		UIWarning.SetActive(check);
	}

	public void EnableBossHeathBar(bool check)
	{
		// Replaces the map progress bar with the boss bar whatever check is.
		UIProgressMapBar.SetActive(false);
		UIBossHeathBar.SetActive(true);
	}

	public void UpdateBossHealth(float value)
	{
		// The value is used directly as the Image fill, which Unity clamps to 0 to 1. Callers pass
		// a fraction, such as 0.4 for 40% health.
		bossHealthBar.fillAmount = value;
	}

	public void ButtonRateGame(bool check)
	{
		rateGame.SetActive(false);
	}

    //level up

    public void SetValueLevelUp(PlayerData data)
    {
        SoundManager.instance.PlayLevelUp();
        this.txtLevel.text = "等级. "+ data.level;
		this.txtAttack.text = "+ 5";
		this.txtHealth.text = "+ 20";
		this.txtArmor.text = "+ 2";
		this.txtSkillPoint.text = "+ 3";
        
    }

	public void ShowLevelUp(bool check)
    {
        levelUpPanel.SetActive(check);
    }

	public void ShowEndLevel30(bool check) {
		this.endMap30.SetActive(check);
	}

	void Init()
	{
		// Creates 30 normal and 20 crit text objects under poolParent. This must happen before any
		// FloatingPop call can take one.
		PoolManager.instance.CreatePoolUI(floatingText, 30, poolParent);
		PoolManager.instance.CreatePoolUI(floatingTextCrit, 20, poolParent);
		StartCoroutine(UpdateTime());
		// Reapplies the static switches so the buttons and volumes match choices carried over from
		// earlier scenes.
		SoundOn(SoundManager.isSoundOn);
		MusicOn(SoundManager.isMusicOn);
	}

	IEnumerator DestroyPopUp(GameObject go)
    {
        yield return new WaitForSeconds(0.7f);
        // The pop is only deactivated, never destroyed, so the object stays under poolParent.
        go.SetActive(false);
    }

	void ChangeUI(GameObject obj)
	{
		// Collects this panel's RectTransforms, including inactive ones, and rewrites any Text
		// whose string contains one of the English keywords.
		RectTransform[] rectTrans = obj.gameObject.transform.GetComponentsInChildren<RectTransform>(true);
		for (int i = 0; i < rectTrans.Length; i++) {
			if (rectTrans[i].GetComponent<Text>() != null) {
				if (rectTrans [i].GetComponent<Text> ().text.Contains ("REWARD")) {
					rectTrans [i].GetComponent<Text> ().text = rectTrans [i].GetComponent<Text> ().text.Replace ("REWARD", "奖励");
				}
				if (rectTrans [i].GetComponent<Text> ().text.Contains ("FOUND ITEM")) {
					rectTrans [i].GetComponent<Text> ().text = rectTrans [i].GetComponent<Text> ().text.Replace ("FOUND ITEM", "掉落道具");
				}
				if (rectTrans [i].GetComponent<Text> ().text.Contains ("ATTACK")) {
					rectTrans [i].GetComponent<Text> ().text = rectTrans [i].GetComponent<Text> ().text.Replace ("ATTACK", "攻击力");
				}
				if (rectTrans [i].GetComponent<Text> ().text.Contains ("HEALTH")) {
					rectTrans [i].GetComponent<Text> ().text = rectTrans [i].GetComponent<Text> ().text.Replace ("HEALTH", "血量");
				}
				if (rectTrans [i].GetComponent<Text> ().text.Contains ("ARMOR")) {
					rectTrans [i].GetComponent<Text> ().text = rectTrans [i].GetComponent<Text> ().text.Replace ("ARMOR", "防御力");
				}
				if (rectTrans [i].GetComponent<Text> ().text.Contains ("SKILL POINT")) {
					rectTrans [i].GetComponent<Text> ().text = rectTrans [i].GetComponent<Text> ().text.Replace ("SKILL POINT", "技能点");
				}
				if (rectTrans [i].GetComponent<Text> ().text.Contains ("GEM")) {
					rectTrans [i].GetComponent<Text> ().text = rectTrans [i].GetComponent<Text> ().text.Replace ("GEM", "钻石");
				}
				if (rectTrans [i].GetComponent<Text> ().text.Contains ("MISSION")) {
					rectTrans [i].GetComponent<Text> ().text = rectTrans [i].GetComponent<Text> ().text.Replace ("MISSION", "任务");
				}
			}
		}
	}

	void ChangeUICombo(GameObject obj)
	{
		// Searches from the parent, so the sibling labels next to the combo counter are rewritten
		// too.
		RectTransform[] rectTrans = obj.gameObject.transform.parent.transform.GetComponentsInChildren<RectTransform>();
		for (int i = 0; i < rectTrans.Length; i++) {
			if (rectTrans[i].GetComponent<Text>() != null) {
				if (rectTrans [i].GetComponent<Text> ().text.Contains ("combo")) {
					rectTrans [i].GetComponent<Text> ().font = MainMenuManager.instance.txtStamina.font;
					rectTrans [i].GetComponent<Text> ().fontSize = 36;
					rectTrans [i].GetComponent<Text> ().text = rectTrans [i].GetComponent<Text> ().text.Replace ("combo", "连击");
				}
			}
		}
	}

	IEnumerator UpdateTime(){
		while (true) {
			// Counts up before updating the display, so the first frame already shows 00:01.
			curTime += 1;
			int minute = curTime / 60;
			// Splits the seconds into minutes and seconds, for example 75 gives 1 and 15, shown as
			// "01:15", and 65 shows as "01:05".
			int sec = curTime - minute * 60;

			if (sec < 10) {
				time.text = (minute < 10 ? "0" : "") + minute + ":" + "0" + sec;
			} else {
				time.text = (minute < 10 ? "0" : "") + minute + ":" + "" + sec;
			}

			yield return new WaitForSeconds (1f);
		}
	}
}
