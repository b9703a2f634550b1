/*
 * A pooled coin that pops out with a random impulse and is collected for coinValue by colliding
 * with the player. If not collected within timeLife seconds, it blinks and returns to the pool.
 */
using System.Collections;
using UnityEngine;

public class CoinManager : PoolObject
{
    [SerializeField] float timeLife;
    public int coinValue;

    Rigidbody m_rb;
    SpriteRenderer m_sprite;

    void Awake()
    {
        m_rb = GetComponent<Rigidbody>();
        m_sprite = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        // Shown again on reuse because the blink sequence ends with the sprite hidden.
        m_sprite.enabled = true;
        float randX = Random.Range(-3, 3);
        float randY = Random.Range(5, 8);

        m_rb.velocity = Vector3.zero;
        m_rb.AddForce(new Vector2(randX, randY), ForceMode.Impulse);

        StartCoroutine(CountDownLed());
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Player")
        {
            // Adds coinValue to the reward total, shows a floating "+value", plays the sound, then
            // returns the coin to the pool.
            GamePlayManager.instance.AddTotalCoinReward(coinValue);
            UIGamePlayManager.instance.FloatingPopCoin(transform.position, "+"+ coinValue);

            SoundManager.instance.PlayCoin();
            Destroy();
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
        while(i <= countLed)
        {
            m_sprite.enabled = !m_sprite.enabled;
            i++;
            yield return new WaitForSeconds(0.15f);
        }
        Destroy();
    }
}
