/*
 * Shows a fourteen-day login calendar split across two seven-day pages and pays out the reward for
 * the current day. On Start, ChangeUI first restyles and relabels every reward cell, then
 * SetUIStart reads the login count from PlayerProfile, folds it into the 1..14 range, picks the
 * page and marks earlier days as claimed. ButtonClaim then pays the reward for that count through
 * MainMenuManager, ItemsManager or UIShopManager, marks the cell, and stores the claim in
 * PlayerPrefs. The isReady flag set by SetUIStart is what lets ButtonClaim pay at most once per
 * screen load.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILogin7Day : MonoBehaviour {

	/// <summary>
	/// The first instance to wake keeps the static slot; later ones do not replace it.
	/// </summary>
	public static UILogin7Day instance;

	[SerializeField] GameObject uiList1;
	[SerializeField] GameObject uiList2;

	/// <summary>
	/// Reward cells indexed by day minus one, up to index 13 for day 14; child 0 is the ready
	/// highlight and child 2's child 2 is the claimed mark.
	/// </summary>
	[SerializeField] Transform[] listUIReward;
	[SerializeField] GameObject btnDisableClaim;
	/// <summary>
	/// Serialized, but overwritten from PlayerProfile in SetUIStart.
	/// </summary>
	[SerializeField] int countLogin;
	[SerializeField] public Text txtLogin;

	bool isReady;

	private void Awake () {
		if (instance == null) {
			instance = this;
		}
	}

	private void Start () {
		ChangeUI ();
		SetUIStart ();
	}

	void SetUIStart () {
		countLogin = PlayerProfile.GetCountDayLogin ();
		Debug.Log ("签到数 " + countLogin);
		// Folds counts above fourteen into 7..13, e.g. 15 % 7 + 7 = 8, 20 becomes 13, and 21
		// becomes 7.
		if (countLogin > 14) {
			countLogin = countLogin % 7 + 7;
		}
		SetTextLogin (countLogin);

		// Counts 1..7 use the first page, and every day before today gets its claimed mark.
		if (countLogin < 8) {
			uiList1.SetActive (true);
			uiList2.SetActive (false);
			if (countLogin > 1) {
				for (int i = 0; i < countLogin - 1; i++) {
					listUIReward [i].GetChild (2).GetChild (2).gameObject.SetActive (true);
				}
			}
		} else {
			uiList1.SetActive (false);
			uiList2.SetActive (true);
			if (countLogin > 8) {
				// Second-page cells start at index 7 (day 8), so a count of 10 marks indices 7 and
				// 8.
				for (int j = 7; j < countLogin - 1; j++) {
					listUIReward [j].GetChild (2).GetChild (2).gameObject.SetActive (true);
				}
			}
		}

		// The current day's cell is at countLogin - 1, so the count must be at least 1 here.
		if (!PlayerProfile.CheckClaimedLogin ()) {
			listUIReward [countLogin - 1].GetChild (0).gameObject.SetActive (true);
			isReady = true;
		} else {
			listUIReward [countLogin - 1].GetChild (2).GetChild (2).gameObject.SetActive (true);
			btnDisableClaim.SetActive (true);
			isReady = false;
		}
	}

	
	/// <summary>
	/// Shows second-page days as 1..7 again, e.g. a count of 10 displays as 3/7.
	/// </summary>
	void SetTextLogin (int count) {
		if (count >= 8) {
			count -= 7;
		}
		txtLogin.text = "签到 (<color=#13FF00FF>" + count + "</color>/7)";
	}

	// claim on login
	public void ButtonClaim () {
		// SetUIStart and the end of this branch set the flag, so repeated taps after a claim do
		// nothing.
		if (isReady) {
			// A count outside 1..14 pays nothing but still runs the marking steps below.
			switch (countLogin) {
			case 1:
				MainMenuManager.instance.UpdateCoin (3000);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 2:
				MainMenuManager.instance.UpdateGem (50);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 3:
				RewardChest (1, true);
				break;
			case 4:
				MainMenuManager.instance.UpdateCoin (10000);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 5:
				MainMenuManager.instance.UpdateGem (150);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 6:
				RewardChest (1, false);
				break;
			case 7:
				Reward7DaySetGolden ();
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 8:
				MainMenuManager.instance.UpdateCoin (15000);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 9:
				RandomItemReward ("Ring", 4);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 10:
				MainMenuManager.instance.UpdateGem (300);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 11:
				RandomItemReward ("Pendant", 4);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 12:
				MainMenuManager.instance.UpdateCoin (25000);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 13:
				RandomItemReward ("Armor", 4);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			case 14:
				RandomItemReward ("Sword", 4);
				LoadingScene.instance.PopUp ("领取成功!");
				break;
			}
			btnDisableClaim.SetActive (true);
			isReady = false;
			listUIReward [countLogin - 1].GetChild (2).GetChild (2).gameObject.SetActive (true);
			listUIReward [countLogin - 1].GetChild (0).gameObject.SetActive (false);
			SetTextLogin (countLogin);
			// Records the claim in PlayerPrefs under login_7_claimed.
			PlayerPrefs.SetInt ("login_7_claimed", 1);
			MainMenuManager.instance.AudioEquipItem ();
		}

	}

	/// <summary>
	/// The day 7 golden set is one random colour-3 item of each of the four types.
	/// </summary>
	void Reward7DaySetGolden () {
		RandomItemReward ("Sword", 3);
		RandomItemReward ("Armor", 3);
		RandomItemReward ("Ring", 3);
		RandomItemReward ("Pendant", 3);
	}

	void RandomItemReward (string typeName, int color) {
		// Range with int bounds excludes the upper one, so the variant is 0, 1 or 2, giving paths
		// such as Item/Ring/Ring_4_2; a prefab with an Item component must exist at that path.
		int index = UnityEngine.Random.Range (0,3);
		string name = typeName + "_" + color + "_" + index;
		Item item = Resources.Load<GameObject> ("Item/" + typeName + "/" + name).GetComponent<Item>();
		switch (typeName) {
		case "Sword":
			ItemsManager.instance.AddSword (item);
			break;
		case "Armor":
			ItemsManager.instance.AddArmor (item);
			break;
		case "Ring":
			ItemsManager.instance.AddRing (item);
			break;
		case "Pendant":
			ItemsManager.instance.AddPendant (item);
			break;
		default:
			break;
		}
	}

	void RewardChest (int count, bool isCoinChest) {
		// Maps the random 0..2 to odd chest indices 1, 3, 5 for coin chests and even 0, 2, 4
		// otherwise, e.g. 2 becomes 5 or 4.
		int index = UnityEngine.Random.Range (0, 3);
		if (isCoinChest) {
			index = index * 2 + 1;
		} else {
			index = index * 2;
		}
		UIShopManager.instance.RewardChest (count, index, isCoinChest);
	}

	/// <summary>
	/// Changes the UI.
	/// </summary>
	void ChangeUI () {
		// Copies txtLogin's font and size onto every Text under each reward cell, and replaces the
		// English Title and Value strings with their Chinese labels.
		for (int j = 0; j < listUIReward.Length; j++) {
			Transform[] childs = listUIReward [j].gameObject.transform.GetComponentsInChildren<RectTransform> ();
			for (int i = 0; i < childs.Length; i++) {
				if (childs [i].GetComponent<Text> () != null) {
					childs [i].GetComponent<Text> ().font = txtLogin.font;
					childs [i].GetComponent<Text> ().fontSize = txtLogin.fontSize;

					if (childs [i].gameObject.name == "Title" && childs [i].GetComponent<Text> ().text == "DAY 1") {
						childs [i].GetComponent<Text> ().text = "第1天";
					} else if (childs [i].gameObject.name == "Title" && childs [i].GetComponent<Text> ().text == "DAY 2") {
						childs [i].GetComponent<Text> ().text = "第2天";
					} else if (childs [i].gameObject.name == "Title" && childs [i].GetComponent<Text> ().text == "DAY 3") {
						childs [i].GetComponent<Text> ().text = "第3天";
					} else if (childs [i].gameObject.name == "Title" && childs [i].GetComponent<Text> ().text == "DAY 4") {
						childs [i].GetComponent<Text> ().text = "第4天";
					} else if (childs [i].gameObject.name == "Title" && childs [i].GetComponent<Text> ().text == "DAY 5") {
						childs [i].GetComponent<Text> ().text = "第5天";
					} else if (childs [i].gameObject.name == "Title" && childs [i].GetComponent<Text> ().text == "DAY 6") {
						childs [i].GetComponent<Text> ().text = "第6天";
					} else if (childs [i].gameObject.name == "Title" && childs [i].GetComponent<Text> ().text == "DAY 7") {
						childs [i].GetComponent<Text> ().text = "第7天";
					} else if (childs [i].gameObject.name == "Value" && childs [i].GetComponent<Text> ().text == "GOLDEN SET") {
						childs [i].GetComponent<Text> ().text = "黄金套装";
					}
				}
			}
		}
	}

}
