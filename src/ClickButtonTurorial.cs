/*
 * Implements one tutorial step that is done once any handler sets isClicked. TutorialManager polls
 * CheckIfHappening each frame on the current step, and that call reports completion. Each handler
 * also carries out the real menu action, such as opening map selection, choosing the first map,
 * starting the fight, opening the inventory or claiming the login reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClickButtonTurorial : Tutorial
{
    private bool isClicked;

    public override void CheckIfHappening()
    {
        if (isClicked)
            TutorialManager.Instance.CompletedTutorial();
    }

    public void ButtonClickAdventure()
    {
        // Needs an Animator at child 0's child 1 with a "Clicked" state, and restarts that state
        // from its beginning on layer 0.
        transform.GetChild(0).GetChild(1).GetComponent<Animator>().Play("Clicked", 0, 0);
        StartCoroutine(PlayAdventure());
    }

    IEnumerator PlayAdventure()
    {
        MainMenuManager.instance.PlayAudioFight();
        yield return new WaitForSeconds(1f);
        // Set only after the one-second wait, so the tutorial doesn't advance until the map
        // selection opens.
        isClicked = true;
        SelectMapPanel.instance.EnableSelectMap(true);
    }

    public void ButtonClickSelectMap1()
    {
        isClicked = true;
        SelectMapPanel.instance.AudioFight();
        // Picks panel 1 and map index 0 before the map info panel is shown.
        GamePlayManager.curPanelSelectMap = 1;
        GamePlayManager.curIndexMap = 0;
        SelectMapPanel.instance.EnableInforMap(true);
    }

    public void ButtonClickFight()
    {
        isClicked = true;
        SelectMapPanel.instance.EnableInforMap(false);
        SelectMapPanel.instance.EnableSelectMap(false);
        // Spends 10 stamina before the gameplay scene starts loading.
        PlayerProfile.AddStamina(-10);
        LoadingScene.instance.LoadGamePlay();
        SelectMapPanel.instance.AudioFight();
    }

    public void ClickStepButton()
    {
        isClicked = true;
    }

    public void ButtonMainMenu()
    {
        isClicked = true;
        LoadingScene.instance.LoadMainMenu();
    }

    public void ButtonInventory()
    {
        isClicked = true;
        MainMenuManager.instance.ClickUIInventory(true);
    }

    public void ButtonClaimLogin7()
    {
        isClicked = true;
        UILogin7Day.instance.ButtonClaim();
    }

    public void ButtonBackLogin7()
    {
        isClicked = true;
        MainMenuManager.instance.ButtonLogin7Day(false);
    }
}
