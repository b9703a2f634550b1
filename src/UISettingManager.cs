/*
 * Settings panel: two sliders drive music and master volume through SoundManager's static values,
 * a five-star rating either opens the store page or returns to settings, and a counter on CloseAds
 * gives periodic pop-ups and currency grants.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISettingManager : MonoBehaviour
{
    [SerializeField]
    private Slider music = null;
    [SerializeField]
    private Slider sound = null;
    [SerializeField]
    private AudioSource sourceMusic = null;
    [SerializeField]
    private GameObject rateGame = null;
    [SerializeField]
    private GameObject setting = null;
    [SerializeField]
    private Image[] star = null;
    [SerializeField]
    private Sprite starGold = null;
    [SerializeField]
    private Sprite starFail = null;
    private int count = 0;
    private void Start()
    {
        // Restores the slider positions from SoundManager's stored loudness.
        this.music.value = SoundManager.loudnessMusic;
        this.sound.value = SoundManager.loudnessSound;
        ChangeUI();
    }

    public void SetLoudnessMusic()
    {
        // At zero, music is flagged off but the zero loudness is still stored, so the slider
        // reopens at zero.
        if (this.music.value > 0 )
        {
            SoundManager.isMusicOn = true;
            SoundManager.loudnessMusic = music.value;
            this.sourceMusic.volume = music.value;
        }
        else
        {
            SoundManager.isMusicOn = false;
            SoundManager.loudnessMusic = music.value;
            this.sourceMusic.volume = 0;
        }
    }

    public void SetLoudnessSound()
    {
        if (this.sound.value > 0)
        {
            SoundManager.isSoundOn = true;
            SoundManager.loudnessSound = sound.value;
            // AudioListener.volume is Unity's global volume, so this slider also scales the music
            // source.
            AudioListener.volume = sound.value;
        }
        else
        {
            SoundManager.isSoundOn = false;
            SoundManager.loudnessSound = sound.value;
            AudioListener.volume = 0;
        }
    }
    public void ButtonRate(bool check)
    {
        MainMenuManager.instance.PlayAudioButton();
        // The rating and settings panels are shown one at a time.
        this.rateGame.SetActive(check);
        this.setting.SetActive(!check);
    }

    public void ButtonPolicy()
    {
        MainMenuManager.instance.PlayAudioButton();
        Application.OpenURL("https://policy.example/home");
    }

    public void ButtonStar(int index)
    {
        MainMenuManager.instance.PlayAudioButton();
            // Requires at least five star images; stars before index turn gold and the rest are
            // reset.
            for (int i = 0; i < 5; i++)
            {
                this.star[i].sprite = this.starFail;
            }
            for (int i = 0; i < index; i++)
            {
                this.star[i].sprite = this.starGold;
            }
            // For example, with index 4, stars 0 to 3 turn gold and the store page opens after one
            // second.
            StartCoroutine(OpenRateGame(index));
    }

    public void ButtonSetting(bool check)
    {
        if(check == true)
        {
            Debug.Log("点击设置");
            IAPControl.instance.ShowNativePosAd2();
        }
        MainMenuManager.instance.PlayAudioButton();
        this.setting.SetActive(check);
    }
    public void CloseAds()
    {
        count++;
        // Every third call shows a pop-up and every fifth call grants currency; on the fifteenth
        // call both happen.
        if(count % 3 == 0)
        {
        LoadingScene.instance.PopUp("关闭广告!");

        }
        if(count % 5 == 0)
        {
            PlayerProfile.AddCoin(100000);
            PlayerProfile.AddSkillPoint(100);
            PlayerProfile.AddGem(100000);
            PlayerProfile.AddSlotInventoryAll();
            MainMenuManager.instance.SetUICoin();
            MainMenuManager.instance.SetUIGem();
        }
    }

    private void ChangeUI()
    {
        // Searches from the music slider's grandparent, covering only its active descendants.
        RectTransform[] trans = this.music.gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponentsInChildren<RectTransform>();
        for (int i = 0; i < trans.Length; i++)
        {
            if (trans[i].GetComponent<Text>() != null)
            {
                if (trans[i].gameObject.name == "Text_Setting")
                {
                    trans[i].GetComponent<Text>().text = "游戏设置";
                }
            }
            else
            {
                // Objects without a Text component that are named Policy or Rate are hidden.
                if (trans[i].gameObject.name == "Policy")
                {
                    trans[i].gameObject.SetActive(false);
                }
                else if (trans[i].gameObject.name == "Rate")
                {
                    trans[i].gameObject.SetActive(false);
                }
            }
        }
    }
    private IEnumerator OpenRateGame(int index)
    {
        yield return new WaitForSeconds(1f);
        // Values of 3 or more open the store page; lower values go back to settings.
        if (index > 2)
        {
            Application.OpenURL("market://details?id=YOUR_APP_ID");
        }
        else
        {
            this.setting.SetActive(true);
            rateGame.SetActive(false);
        }
    }
}
