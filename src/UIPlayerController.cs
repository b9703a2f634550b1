/*
 * Runs the in-game control overlay. The public button methods pass presses to PlayerController.
 * CoolDown* starts a cooldown, and Update runs it down each frame on a radial mask and a seconds
 * label, then calls the matching Can* method on the player. Update also drains the two buff
 * offers' background fills, hiding each offer when its fill empties or when RewardBuff* applies a
 * 30% boost. OnEnable resets all cooldown and buff state from PlayerStats, and Start reads the
 * PlayerController and PlayerManager singletons, so those must exist by then.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerController : MonoBehaviour
{
    /// <summary>
    /// Set only while still null in Awake, so the first UIPlayerController to wake keeps the slot.
    /// </summary>
    public static UIPlayerController instance;
    private PlayerController player;
    private PlayerManager manager;
    [SerializeField] Player data;
    [SerializeField] Image mashDash;
    [SerializeField] Image mashSkill1;
    [SerializeField] Image mashSkill2;
    [SerializeField] Image mashSkill3;
    [SerializeField] Text txtCDDash, txtCDSkill1, txtCDSkill2, txtCDSkill3;
    [SerializeField] Image healthBar;
    [SerializeField] Image expBar;
    [SerializeField] GameObject imgBuffDamage, imgBuffArmor;
    /// <summary>
    /// Cached in OnEnable from each offer's first child; their fill amount acts as the offer's
    /// remaining time.
    /// </summary>
    private Image imgBGBuffDamage, imgBGBuffArmor;

    /// <summary>
    /// True means the offer is finished, either taken or expired, which stops Update from draining
    /// it further.
    /// </summary>
    private bool isBuffDamage, isBuffArmor;
    private bool isCoolDownDash, isCoolDownSkill1, isCoolDownSkill2, isCoolDownSkill3;
    /// <summary>
    /// Seconds left on each countdown; they are reset to the full PlayerStats cooldown when a
    /// countdown ends, so the next cooldown starts from full.
    /// </summary>
    private float timeRemainDash, timeRemainSkill1, timeRemainSkill2, timeRemainSkill3;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Swaps the DAMAGE and ARMOR words in the offers' labels once, before OnEnable runs.
        ChangeUI(imgBuffDamage);
        ChangeUI(imgBuffArmor);
    }

    private void OnEnable()
    {
        // Requires each offer object to hold its fill Image as child 0.
        imgBGBuffDamage = imgBuffDamage.transform.GetChild(0).GetComponent<Image>();
        imgBGBuffArmor = imgBuffArmor.transform.GetChild(0).GetComponent<Image>();

        imgBGBuffDamage.fillAmount = 1;
        imgBGBuffArmor.fillAmount = 1;

        mashDash.fillAmount = 0;
        mashSkill1.fillAmount = 0;
        mashSkill2.fillAmount = 0;
        mashSkill3.fillAmount = 0;
        isCoolDownDash = false;
        isCoolDownSkill1 = false;
        isCoolDownSkill2 = false;
        isCoolDownSkill3 = false;

        isBuffDamage = false;
        isBuffArmor = false;

        // Reads PlayerStats.instance, so that singleton must already be set when this object is
        // enabled.
        timeRemainDash = PlayerStats.instance.timeCoolDownDash;
        timeRemainSkill1 = PlayerStats.instance.timeCoolDownSkill1;
        timeRemainSkill2 = PlayerStats.instance.timeCoolDownSkill2;
        timeRemainSkill3 = PlayerStats.instance.timeCoolDownSkill3;
    }

    void Start()
    {
        player = PlayerController.instance;
        manager = PlayerManager.instance;
        // Experience needed for the next level, for example baseExp 100 at level 2 gives 100 +
        // (100 + 2) * 2 = 304, and the bar shows profile EXP divided by 304.
        int expToLevelUp = manager.data.baseExp + (manager.data.baseExp + manager.playerData.level) * manager.playerData.level;
        UpdateExpBar((float)PlayerProfile.GetEXP() / expToLevelUp);
    }

    // Update is called once per frame
    void Update()
    {
        if (isCoolDownDash)
        {
            // Removes deltaTime / cooldown per frame, so the mask goes from 1 to 0 over the
            // cooldown's seconds; the timer below decides the end and snaps the fill to 0.
            mashDash.fillAmount -= 1 / PlayerStats.instance.timeCoolDownDash * Time.deltaTime;
            timeRemainDash -= Time.deltaTime;
            txtCDDash.text = timeRemainDash.ToString("F1");
            if (timeRemainDash <= 0)
            {
                mashDash.fillAmount = 0;
                timeRemainDash = PlayerStats.instance.timeCoolDownDash;
                isCoolDownDash = false;
                txtCDDash.text = string.Empty;
                // Re-enables dashing on the player only after the countdown reaches zero.
                player.CanDash();
            }
        }
        // Skills 1 to 3 repeat the dash pattern, each with its own PlayerStats cooldown and Can*
        // callback.
        if (isCoolDownSkill1)
        {
            mashSkill1.fillAmount -= 1 / PlayerStats.instance.timeCoolDownSkill1 * Time.deltaTime;
            timeRemainSkill1 -= Time.deltaTime;
            txtCDSkill1.text = timeRemainSkill1.ToString("F1");
            if (timeRemainSkill1 <= 0)
            {
                mashSkill1.fillAmount = 0;
                timeRemainSkill1 = PlayerStats.instance.timeCoolDownSkill1;
                isCoolDownSkill1 = false;
                txtCDSkill1.text = string.Empty;
                player.CanSkill1();
            }
        }
        if (isCoolDownSkill2)
        {
            mashSkill2.fillAmount -= 1 / PlayerStats.instance.timeCoolDownSkill2 * Time.deltaTime;
            timeRemainSkill2 -= Time.deltaTime;
            txtCDSkill2.text = timeRemainSkill2.ToString("F1");
            if (timeRemainSkill2 <= 0)
            {
                mashSkill2.fillAmount = 0;
                timeRemainSkill2 = PlayerStats.instance.timeCoolDownSkill2;
                isCoolDownSkill2 = false;
                txtCDSkill2.text = string.Empty;
                player.CanSkill2();
            }
        }
        if (isCoolDownSkill3)
        {
            mashSkill3.fillAmount -= 1 / PlayerStats.instance.timeCoolDownSkill3 * Time.deltaTime;
            timeRemainSkill3 -= Time.deltaTime;
            txtCDSkill3.text = timeRemainSkill3.ToString("F1");
            if (timeRemainSkill3 <= 0)
            {
                mashSkill3.fillAmount = 0;
                timeRemainSkill3 = PlayerStats.instance.timeCoolDownSkill3;
                isCoolDownSkill3 = false;
                txtCDSkill3.text = string.Empty;
                player.CanSkill3();
            }
        }

        if (!isBuffDamage)
        {
            // At 0.05 per second a full fill empties in 20 seconds, after which the offer hides
            // itself and is never drained again.
            imgBGBuffDamage.fillAmount -= 0.05f * Time.deltaTime;
            if(imgBGBuffDamage.fillAmount <= 0)
            {
                imgBuffDamage.SetActive(false);
                isBuffDamage = true;
            }
        }
        if (!isBuffArmor)
        {
            imgBGBuffArmor.fillAmount -= 0.05f * Time.deltaTime;
            if (imgBGBuffArmor.fillAmount <= 0)
            {
                imgBuffArmor.SetActive(false);
                isBuffArmor = true;
            }
        }
    }

    public void Attack()
    {
        player.ButtonAttack();
    }

    public void Dash()
    {
        player.ButtonDash();
    }

    public void Skill1()
    {
        player.ButtonSkill1();
    }

    public void Skill2()
    {
        player.ButtonSkill2();
    }

    public void Skill3()
    {
        player.ButtonSkill3();
    }

    public void CoolDownDash()
    {
        // Fills the mask but leaves timeRemainDash as it is, so the countdown continues from its
        // current value.
        isCoolDownDash = true;
        mashDash.fillAmount = 1;
    }

    public void CoolDownSkill1()
    {
        isCoolDownSkill1 = true;
        mashSkill1.fillAmount = 1;
    }

    public void CoolDownSkill2()
    {
        isCoolDownSkill2 = true;
        mashSkill2.fillAmount = 1;
    }

    public void CoolDownSkill3()
    {
        isCoolDownSkill3 = true;
        mashSkill3.fillAmount = 1;
    }

    public void UpdateHealthBar(float health)
    {
        // Expects a 0 to 1 fraction; Image clamps fillAmount to that range.
        healthBar.fillAmount = health;
    }

    public void UpdateExpBar(float exp)
    {
        expBar.fillAmount = exp;
    }

    public void ButtonWatchBuffDamage()
    {
        // Only shows the ad; nothing here changes damage.
        RewardedManager.instance.ShowRewardedVideoAds(3, "video_reward_xdamage");
    }

    public void RewardBuffDamage()
    {
        // Multiplies the current value, for example 100 becomes 130, and marking the offer
        // finished stops its timer.
        manager.damage *= 1.3f;
        imgBuffDamage.SetActive(false);
        isBuffDamage = true;
    }

    public void ButtonWatchBuffArmor()
    {
        RewardedManager.instance.ShowRewardedVideoAds(4, "video_reward_xarmor");
    }

    public void RewardBuffArmor()
    {
        // Same 1.3 multiplier as damage, for example armor 50 becomes 65.
        manager.armor *= 1.3f;
        imgBuffArmor.SetActive(false);
        isBuffArmor = true;
    }

    void ChangeUI(GameObject obj)
    {
        // GetComponentsInChildren includes obj itself but skips inactive children, so hidden
        // labels keep their English text.
        RectTransform[] rectTransforms = obj.gameObject.transform.GetComponentsInChildren<RectTransform>();
        for (int i = 0; i < rectTransforms.Length; i++)
        {
            if (rectTransforms[i].GetComponent<Text>() != null)
            {
                if (rectTransforms[i].GetComponent<Text>().text.Contains("DAMAGE"))
                {
                    rectTransforms[i].GetComponent<Text>().text = rectTransforms[i].GetComponent<Text>().text.Replace("DAMAGE", "伤害");
                }
                if (rectTransforms[i].GetComponent<Text>().text.Contains("ARMOR"))
                {
                    rectTransforms[i].GetComponent<Text>().text = rectTransforms[i].GetComponent<Text>().text.Replace("ARMOR", "防御");
                }
            }
        }
    }
}
