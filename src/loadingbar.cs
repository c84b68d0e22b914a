/*
 * Loads a scene asynchronously and shows its progress as a percentage. Activation stays off until
 * progress reaches about 0.9, where Unity holds a load that may not activate; the coroutine then
 * lets it finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class loadingbar : MonoBehaviour {
	AsyncOperation ao;
	public GameObject loadingscreenbg;

	public Slider progBar;
	public Image progressBar;
	public Text loadingText1;
	public Text loadingText2;


	// Use this for initialization
	void Start () {




		

	}
	
	// Update is called once per frame
	void Update () {
	

	}



	public IEnumerator LoadLevelWithRealProgress(string scenename)
	{



		// Waits one real second, unaffected by timeScale.
		yield return new WaitForSecondsRealtime (1);

		ao = SceneManager.LoadSceneAsync(scenename); 
		// While this is false, Unity stops progress at 0.9 and isDone stays false.
		ao.allowSceneActivation = false;

		print (ao.progress);
		while(!ao.isDone)
		{
			progBar.value = ao.progress;
			float loadingvalue = (int)(ao.progress * 100f);
			loadingText1.text = "Loading " + loadingvalue.ToString () + "%";
			// Activation depends on progress equalling 0.9 exactly.
			if(ao.progress == 0.9f)
			{ao.allowSceneActivation = true;
			}

		
			Debug.Log(ao.progress);
			yield return null;


		}
	}
    public IEnumerator LoadLevelWithLoadingScreen(string scenename) {

        loadingscreenbg.SetActive(true);

        ao = SceneManager.LoadSceneAsync(scenename);
        ao.allowSceneActivation = false;

        print(ao.progress);
        while (!ao.isDone) {

            progressBar.fillAmount = ao.progress;
            // Rounded to a whole number: progress 0.456 shows "46%".
            loadingText1.text = (ao.progress * 100).ToString("F0") + "%";
            loadingText2.text = (ao.progress * 100).ToString("F0") + "%";


            // Compared to 0.89 instead, so activation starts as soon as progress reaches the 0.9
            // hold.
            if (ao.progress >= 0.89f)
            {
                ao.allowSceneActivation = true;
            }

            yield return null;


        }
    }
}
