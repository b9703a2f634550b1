/*
 * Keeps one persistent loading overlay across scene changes and routes scene switches through it.
 * Each Load method starts LoadAsynchronously, which resets time settings, shows the overlay with a
 * random tip, steps the bar to 0.9 over fixed delays, then loads the named scene asynchronously
 * and hides the overlay once the load is done. The class also hosts a title-and-content notice
 * panel and a short text pop-up. Ten seconds after Awake it writes user properties through
 * FireBaseControl and the profile.
 */
using System.Collections;

using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.UI;



public class LoadingScene : MonoBehaviour

{

	/// <summary>
	/// Set only by the first instance to wake, and that object is kept across scene loads by
	/// DontDestroyOnLoad.
	/// </summary>
	public static LoadingScene instance;



	public GameObject loadingScene;



	public Image progressBar;



	[SerializeField] private Text titleNoti;



	[SerializeField] private Text contentNoti;



	[SerializeField] private GameObject Noti;



	[SerializeField] private Text tip;



	[SerializeField] private GameObject commingSoon;



	[SerializeField] private Text txtComingSoon;





	private void Awake()

	{

		if (instance == null)

		{

			instance = this;

			DontDestroyOnLoad(gameObject);

		}
		else
		{
			// A scene holding a loader again keeps the first one.
			Destroy(gameObject);
			return;
		}

        StartCoroutine(InitFireBase());
	}

    public void LoadScene()
    {
    	// Reads MainMenuManager.instance, so this entry point needs the menu scene's manager to be
    	// alive.
    	MainMenuManager.instance.PlayAudioFight();
        StartCoroutine(LoadAsynchronously("GamePlay"));
    }

    private IEnumerator InitFireBase()

	{
    	yield return new WaitForSeconds(10f);
        FireBaseControl.SetUserProperties("version_code", "1.9.34");

		PlayerProfile.UpdateFBStartTime();
	}



	IEnumerator LoadAsynchronously(string name)
    {
        // WaitForSeconds below follows Time.timeScale, so a load started while the game is paused
        // at scale 0 would never get past the first wait without this reset.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;

        loadingScene.SetActive(true);



        progressBar.fillAmount = 0;

        int rand = Random.Range(0, ConstManager.TIPS.Length);

        tip.text = "提示: " + ConstManager.TIPS[rand];



        // About 0.8 s of scripted progress (0.1 + 0.2 + 0.2 + 0.3) runs before the real load
        // begins.
        yield return new WaitForSeconds(0.1f);

        progressBar.fillAmount = 0.1f;



        yield return new WaitForSeconds(0.2f);

        progressBar.fillAmount = 0.2f;



        yield return new WaitForSeconds(0.2f);

        progressBar.fillAmount = 0.5f;



        yield return new WaitForSeconds(0.3f);

        progressBar.fillAmount = 0.9f;



        AsyncOperation operation = SceneManager.LoadSceneAsync(name);



        while (!operation.isDone)

        {

            // Unity reports progress up to 0.9 until scene activation, so dividing by 0.9 maps it
            // to 0..1; for example 0.45 gives 0.5, which is below 0.9, so the bar stays at its
            // scripted 0.9.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);



            if (progress >= 0.9f)

            {

                progressBar.fillAmount = progress;

            }
            yield return null;
        }

        loadingScene.SetActive(false);
    }



    public void LoadNextGame()

	{

		StartCoroutine(LoadAsynchronously("MainMenu"));

	}



	public void LoadReplayGame()

	{

		StartCoroutine(LoadAsynchronously("MainMenu"));

	}



	public void LoadGamePlay()

	{

		StartCoroutine(LoadAsynchronously("GamePlay"));

	}



	public void LoadMainMenu()

	{

		StartCoroutine(LoadAsynchronously("MainMenu"));
	}



	public void ShowNoti(string title, string content)

	{

		Noti.SetActive(true);

		titleNoti.text = title;

		contentNoti.text = content;

	}



	public void CloseNoti()

	{

		Noti.SetActive(false);

	}



	public void PopUp(string text)

	{

		txtComingSoon.text = text.ToUpper();

		// Turning the pop-up off and back on runs its disable and enable callbacks again on each
		// call, even while it is already showing.
		commingSoon.SetActive(false);

		commingSoon.SetActive(true);

	}

}
