/*
 * Shakes the camera by jittering its local x and y each frame around the position held when the
 * shake started, then restoring that position. Callers must run Shake or ShakeBuf with
 * StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static CameraShake instance;
    [SerializeField] float magnitudeAttack;
    [SerializeField] float durationAttack;
    [SerializeField] float magnitudeBuf_Start;

    Transform m_Transform;

    void Awake()
    {
        instance = this;
    }

   
    void Start()
    {
        // Shakes depend on Start having cached the transform first.
        m_Transform = transform;
    }

    public IEnumerator Shake (float duration)
    {
        Vector3 originalPos = m_Transform.localPosition;

        float elapsed = 0.0f;

        // Offsets are uniform within plus or minus magnitudeAttack on each axis, and z is
        // untouched. A duration of 0 or less skips the loop and just restores the position.
        while(elapsed < duration)
        {
            float x = UnityEngine.Random.Range(-magnitudeAttack, magnitudeAttack) + originalPos.x;
            float y = UnityEngine.Random.Range(-magnitudeAttack, magnitudeAttack) + originalPos.y;

            m_Transform.localPosition = new Vector3(x, y, originalPos.z);

            elapsed += Time.deltaTime;

            yield return null;
        }

        m_Transform.localPosition = originalPos;
    }
    /// <summary>
    /// Same as Shake, but uses magnitudeBuf_Start for the offset size.
    /// </summary>
    public IEnumerator ShakeBuf(float duration)
    {
        Vector3 originalPos = m_Transform.localPosition;

        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            float x = UnityEngine.Random.Range(-magnitudeBuf_Start, magnitudeBuf_Start) + originalPos.x;
            float y = UnityEngine.Random.Range(-magnitudeBuf_Start, magnitudeBuf_Start) + originalPos.y;

            m_Transform.localPosition = new Vector3(x, y, originalPos.z);

            elapsed += Time.deltaTime;

            yield return null;
        }

        m_Transform.localPosition = originalPos;
    }
}
