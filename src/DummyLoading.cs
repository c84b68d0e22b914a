/*
 * Counts DummyLoadingTime down each frame while filling the bar and showing the rounded percentage
 * in both texts; once the time runs out it shows the start button and hides the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class DummyLoading : MonoBehaviour {

	public GameObject LoadingBar;
	public Image LoadingFill;
	public Text LoadingProgress1;
	public Text LoadingProgress2;
	public Button StartGameButton;
	public float DummyLoadingTime;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (DummyLoadingTime > 0f) {
			// The fill rate ignores DummyLoadingTime: a third per second, so the bar is full after
			// 3 seconds.
			LoadingFill.fillAmount += Time.deltaTime/3;
			LoadingProgress1.text = (LoadingFill.fillAmount*100).ToString("F0")+"%";
			LoadingProgress2.text = (LoadingFill.fillAmount*100).ToString("F0")+"%";
			DummyLoadingTime -= Time.deltaTime;
		} else if (DummyLoadingTime <= 0f) {
			StartGameButton.gameObject.SetActive(true);
			LoadingBar.SetActive(false);
		}
	}
}
