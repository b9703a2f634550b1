/*
 * Keeps the camera at z -10 on the player's x, clamped so the view stays inside the bounds set by
 * SetXClamp. In any state other than Follow, it glides toward the player's x at speedEndWave units
 * per second and switches back to Follow once it arrives.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public static CameraFollow instance;
    public CameState cameState;
    [SerializeField] float speedEndWave;

    [SerializeField] Transform left;
    [SerializeField] Transform right;
    public PlayerController player;

    public float clampXLeft;
    public float clampXRight;

    public float xLeft;
    public float xRight;

    Transform m_Transform;

    public float distanceCam;

    void Awake()
    {
        instance = this;
        m_Transform = transform;

        // Wider screens get a wider assumed view: 2340x1080 (about 2.17) uses 21.2, and 1920x1080
        // (about 1.78) uses 19.
        float aspect = (float)Screen.width / Screen.height;
        if (aspect > 1.8f)
        {
            distanceCam = 21.2f;
        }
        else
        {
            distanceCam = 19f;
        }
    }
    void Start()
    {
        player = PlayerController.instance;
        clampXRight = 100;
    }
    void Update()
    {
        if (cameState == CameState.Follow)
        {
            float posX = Mathf.Clamp(player.position.x, clampXLeft, clampXRight);
            m_Transform.position = new Vector3(posX, m_Transform.position.y, -10);
        }
        else
        {
            float posX = m_Transform.position.x;
            posX = Mathf.MoveTowards(posX, player.position.x, speedEndWave * Time.deltaTime);
            m_Transform.position = new Vector3(posX, m_Transform.position.y, -10);
            if (posX == player.position.x)
            {
                cameState = CameState.Follow;
            }
        }
    }

    public void SetXClamp(float minXClamp, float maxXClamp)
    {
        xLeft = minXClamp;
        xRight = maxXClamp;
        player.SetClampMove();
        // Keeps half the view width inside each bound: bounds 0 and 50 with distanceCam 19 give
        // clamps 9.5 and 40.5.
        clampXLeft = xLeft + distanceCam / 2; ;
        clampXRight = xRight - distanceCam / 2;
    }
}
