/*
 * Works as a one-axis touch joystick. Pointer down and drag map the touch to a horizontal value
 * clamped to -1..1 and move the knob child. Pointer up recenters both. Horizontal() reduces the
 * value to -1, 0 or 1 and falls back to Unity's raw Horizontal input axis while the stick is
 * centered. Awake also schedules the tutorial canvas switch.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIPlayerMovement : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public static UIPlayerMovement instance;
    private RectTransform bgImg;
    private RectTransform joystickImg;
    private Vector3 inputVector;
    public Canvas myCanvas;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        if(TutorialManager.Instance != null)
        {
            // Invoke looks the method up by name after 2.2 seconds, so renaming EnableTutorial
            // silently stops the call.
            Invoke("EnableTutorial", 2.2f);
        }
    }

    private void EnableTutorial()
    {
        TutorialManager.Instance.SetCanvasGamePlay();
    }

    void Start()
    {
        bgImg = GetComponent<RectTransform>();
        joystickImg = transform.GetChild(0).GetComponent<RectTransform>();
    }

    public virtual void OnDrag(PointerEventData ped)
    {
        Vector2 pos = Vector2.zero;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImg, ped.position, ped.pressEventCamera, out pos))
        {
            // Example with a centered pivot and a 200-wide background: local x 50 gives 0.25,
            // doubled to 0.5, so the knob sits at 0.5 * 200 / 3 ≈ 33; x 150 gives 1.5, normalized
            // to 1.
            pos.x = pos.x / bgImg.sizeDelta.x;
            inputVector = new Vector3(pos.x * 2, 0, 0);
            inputVector = (inputVector.magnitude > 1.0f) ? inputVector.normalized : inputVector;

            joystickImg.anchoredPosition = new Vector3(inputVector.x * (bgImg.sizeDelta.x / 3), 0);
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        OnDrag(ped);
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        inputVector = Vector3.zero;
        joystickImg.anchoredPosition = Vector3.zero;
    }

    public float Horizontal()
    {
        // Any nonzero stick value overrides the keyboard and is reported at full strength.
        if (inputVector.x > 0)
        {
            return 1;
        }
        else if (inputVector.x < 0)
        {
            return -1;
        }
        return Input.GetAxisRaw("Horizontal");
    }
}
