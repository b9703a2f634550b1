/*
 * Runs the first-run tutorial as a singleton that lives on its parent Canvas. Awake keeps the
 * first instance across scene loads and destroys duplicates, Start selects step 0, and Update
 * polls the current step until it calls CompletedTutorial. Completion swaps the active step
 * object, hides the whole canvas after steps 2 and 8, and after step 12 destroys the canvas. Each
 * step lookup records the step as an analytics user property and translates known English labels
 * into Chinese.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance;
    public List<Tutorial> tutorials = new List<Tutorial>();
    private Tutorial currentTutorial;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            SetCanvasMainMenu();
            // The parent canvas is kept, not just this object; DontDestroyOnLoad acts only on root
            // objects, so that canvas must be a root.
            DontDestroyOnLoad(transform.parent.gameObject);
        }
        else
        {
            if (Instance != this)
            {
                // A second tutorial canvas from a reloaded scene is removed whole.
                Destroy(transform.parent.gameObject);
            }
        }
    }

    void Start()
    {
        SetNextTutorial(0);
    }
    
    void Update()
    {
        // The condition uses Unity's object check, so both a null step and a destroyed step skip
        // polling.
        if (currentTutorial)
        {
            currentTutorial.CheckIfHappening();
        }
    }
    
    public void CompletedTutorial()
    {
        // Order is used as both the step number and the list index, so tutorials[i].order must
        // equal i; for example, finishing step 3 hides tutorials[3], shows tutorials[4] and
        // selects order 4.
        int order = currentTutorial.order;

        // Step 12 is the last one and ends the tutorial without touching the list.
        if (order == 12)
        {
            CompleteAllTutorials();
            return;
        }

        tutorials[order].gameObject.SetActive(false);
        tutorials[order + 1].gameObject.SetActive(true);

        if(order == 2 || order == 8)
        {
            // Hiding the canvas also stops this Update, so the next step waits unpolled until
            // SetCanvasGamePlay or SetCanvasMainMenu reactivates it.
            transform.parent.gameObject.SetActive(false);
        }

        SetNextTutorial(order + 1);
    }

    public void SetNextTutorial(int currentOrder)
    {
        currentTutorial = GetTutorialByOrder(currentOrder);
        ChangeUI();
    }

    public void CompleteAllTutorials()
    {
        LoadingScene.instance.PopUp("新手引导完成");
        Destroy(transform.parent.gameObject);
    }

    public Tutorial GetTutorialByOrder(int order)
    {
        for (int i = 0; i < tutorials.Count; i++)
        {
            if (tutorials[i].order == order)
            {
                // Recorded as 1-based, so order 0 is sent as "1"; it is sent on every lookup that
                // finds a step.
                FireBaseControl.SetUserProperties("tut_step", (order + 1) + string.Empty);
                return tutorials[i];
            }
        }
        // With no matching order, currentTutorial becomes null and Update polls nothing.
        return null;
    }
    
    public void ButtonSkipTutorial()
    {
        Destroy(transform.parent.gameObject);
    }

    public void SetCanvasGamePlay()
    {
        transform.parent.gameObject.SetActive(true);
        Canvas myCanvas = transform.parent.GetComponent<Canvas>();
        // Camera.main is read again on each call because the persistent canvas has to follow the
        // current scene's camera.
        myCanvas.worldCamera = Camera.main;
        myCanvas.sortingLayerName = "ui";
        // Gameplay uses the "ui" layer at distance 5, while the main menu uses "Default" at 100.
        myCanvas.planeDistance = 5;
    }

    public void SetCanvasMainMenu()
    {
        transform.parent.gameObject.SetActive(true);
        Canvas myCanvas = transform.parent.GetComponent<Canvas>();
        myCanvas.worldCamera = Camera.main;
        myCanvas.sortingLayerName = "Default";
        myCanvas.planeDistance = 100;
    }

    void ChangeUI()
    {
        // Searches the whole parent canvas, but only active objects, so labels in inactive steps
        // are translated once a later call sees them active.
        RectTransform[] rectTransforms = base.gameObject.transform.parent.gameObject.GetComponentsInChildren<RectTransform>();
        for (int i = 0; i < rectTransforms.Length; i++)
        {
            if (rectTransforms[i].GetComponent<Text>() != null)
            {
                // Each label matches on both object name and exact English text, so text that is
                // already translated, or changed in any way, is left alone.
                if (rectTransforms[i].gameObject.name == "Text" && rectTransforms[i].GetComponent<Text>().text == "ADVENTURE")
                {
                    rectTransforms[i].GetComponent<Text>().text = "冒险";
                }
                else if (rectTransforms[i].gameObject.name == "Skip" && rectTransforms[i].GetComponent<Text>().text == "SKIP >")
                {
                    rectTransforms[i].GetComponent<Text>().text = "跳过 >";
                }
                else if (rectTransforms[i].gameObject.name == "Status" && rectTransforms[i].GetComponent<Text>().text == "SWIPE to MOVE")
                {
                    rectTransforms[i].GetComponent<Text>().text = "滑动移动";
                }
                else if (rectTransforms[i].gameObject.name == "Status (1)" && rectTransforms[i].GetComponent<Text>().text == "HOLD or TAP to Attack")
                {
                    rectTransforms[i].GetComponent<Text>().text = "按下攻击";
                }
                else if (rectTransforms[i].gameObject.name == "Status (1)" && rectTransforms[i].GetComponent<Text>().text == "Dash forward and dodging \nall monster attacks")
                {
                    rectTransforms[i].GetComponent<Text>().text = "向前闪避躲过所有怪物的攻击";
                }
                else if (rectTransforms[i].gameObject.name == "Status (1)" && rectTransforms[i].GetComponent<Text>().text == "Charge then create multiple waves of slash wiping all enemies in their path")
                {
                    rectTransforms[i].GetComponent<Text>().text = "冲锋产生多波斩击，消灭所有在其路上的所有敌人";
                }
                else if (rectTransforms[i].gameObject.name == "Status (2)" && rectTransforms[i].GetComponent<Text>().text == "Creating multiple pillar of rock from the ground knocking up enemies")
                {
                    rectTransforms[i].GetComponent<Text>().text = "从地面上制造多个石柱攻击敌人";
                }
                else if (rectTransforms[i].gameObject.name == "Status (3)" && rectTransforms[i].GetComponent<Text>().text == "Charge then dash away, creating continous series of flash, damaging all enemies")
                {
                    rectTransforms[i].GetComponent<Text>().text = "冲锋，制造连续的闪光，伤害所有敌人";
                }
            }
        }
    }
}
