/*
 * A dropped equipment pickup that pops upward with a random impulse and settles at a fixed height.
 * It becomes collectable after half a second, and if no one picks it up within timeLife seconds it
 * blinks and destroys itself. On player contact it adds itself to the matching inventory list when
 * a slot is free. It then records a reward entry and plays a sound before being destroyed, whether
 * or not it was added.
 */
using System.Collections;
using UnityEngine;

public class Item : MonoBehaviour
{
    public int id;
    public int type;
    public int color;
    public Sprite imageInventory;
    public string name;
    public int star;
    public float[] rateUpgradeReal;
    public float[] rateUpgradeFake;
    public float[] priceSellStar;
    public int setItem;

    Rigidbody m_rb;
    SpriteRenderer m_sprite;
    Transform m_Tr;

    float timeLife = 8;
    bool canCollision = false;
    // Start is called before the first frame update
    void Start()
    {
        m_rb = GetComponent<Rigidbody>();
        m_sprite = transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
        m_Tr = transform;

        // Integer Random.Range excludes its max, so x is -3 to 2 and y is 5 to 7.
        float randX = Random.Range(-3, 3);
        float randY = Random.Range(5, 8);

        m_rb.velocity = Vector3.zero;
        m_rb.AddForce(new Vector2(randX, randY), ForceMode.Impulse);

        StartCoroutine(CountDownLed());
        StartCoroutine(CountDownCollision());

        Debug.Log("武器名 " + name);
    }

    // Update is called once per frame
    void Update()
    {
        // At or below y 0.5, gravity is turned off and motion stopped, so the item rests there for
        // the rest of its life.
        if (m_Tr.position.y <= 0.5f)
        {
            m_rb.useGravity = false;
            m_rb.velocity = Vector3.zero;
        }
    }

    IEnumerator CountDownLed()
    {
        yield return new WaitForSeconds(timeLife);
        StartCoroutine(CoinLed());
    }

    IEnumerator CoinLed()
    {
        int i = 0;
        int countLed = 6;
        // i runs from 0 to 6, so the sprite toggles 7 times over about 1.05 s and ends hidden just
        // before destruction.
        while (i <= countLed)
        {
            m_sprite.enabled = !m_sprite.enabled;
            i++;
            yield return new WaitForSeconds(0.15f);
        }
        Destroy(gameObject);
    }

    IEnumerator CountDownCollision()
    {
        yield return new WaitForSeconds(0.5f);
        canCollision = true;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (canCollision && col.gameObject.tag == "Player")
        {
            // Types other than the four listed are not added; the reward, sound and destruction
            // below run even when no slot is free.
            if (PlayerProfile.CheckAvailableSlot())
            {
                switch (type)
                {
                    case (int)Inventory.SWORD:
                        ItemsManager.instance.AddSword(this);
                        break;
                    case (int)Inventory.ARMOR:
                        ItemsManager.instance.AddArmor(this);
                        break;
                    case (int)Inventory.RING:
                        ItemsManager.instance.AddRing(this);
                        break;
                    case (int)Inventory.PENDANT:
                        ItemsManager.instance.AddPendant(this);
                        break;
                }
            }
            
            UIGamePlayManager.instance.listItemReward.Add(new ItemReward(imageInventory, star));

            SoundManager.instance.PlayGetItem();

            Destroy(gameObject);
        }
    }
}
