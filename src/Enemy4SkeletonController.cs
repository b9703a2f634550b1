/*
 * Adds a defend reaction that plays the Defend animation under the Attack state, and plays the
 * shield sound on its own audio source.
 */
using UnityEngine;
public class Enemy4SkeletonController : EnemySkeletonController
{
    [SerializeField] private AudioSource m_AudioSource;

    public void SetStateDefend()
    {
        enemyState = EnemyState.Attack;
        PlayAnimation("Defend");
    }

    private void AudioShield()
    {
        SoundManager.instance.EnemyPlayShield(m_AudioSource);
    }
}
