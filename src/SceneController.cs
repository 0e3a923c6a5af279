/*
 * Shows a loading screen with a random screenshot and a progress slider while a scene loads
 * asynchronously, by build index or by name. The two paths differ only in how the scene is
 * identified.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneController : MonoBehaviour
{
	public GameObject LoadingScreen;
	public Slider slider;
	public Image ScreenCanvas;
	public Sprite[] Screenshots;
 
    public void LoadLevel(int sceneId)
    {
        // Screenshots must hold at least one sprite; the picture is chosen before loading starts.
        ScreenCanvas.sprite = Screenshots[UnityEngine.Random.Range(0, Screenshots.Length)];
		StartCoroutine(LoadAsync(sceneId));
    }
 
	public void LoadLevel(string levelName)
	{
        ScreenCanvas.sprite = Screenshots[UnityEngine.Random.Range(0, Screenshots.Length)];
		StartCoroutine(LoadAsync(levelName));
	}

	private IEnumerator LoadAsync(int sceneId)
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync(sceneId);
		LoadingScreen.SetActive(true);

		while (!operation.isDone)
		{
			// Async loading reports progress only up to 0.9 before activation, so dividing by 0.9
			// maps it to 0–1. For example, 0.45 shows as 0.5.
			float progress = Mathf.Clamp01(operation.progress / .9f);
			slider.value = progress;
			yield return null;
		}
	}
	private IEnumerator LoadAsync(string levelName)
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync(levelName);
		LoadingScreen.SetActive(true);

		while (!operation.isDone)
		{
			float progress = Mathf.Clamp01(operation.progress / .9f);
			slider.value = progress;
			yield return null;
		}
	}
}
