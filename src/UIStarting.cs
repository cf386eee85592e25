/*
 * Waits one second after Start and then loads the scene named by the serialized sceneName.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

public class UIStarting : MonoBehaviour {
	[SerializeField]
	private string sceneName;

	private void Start() {
		StartCoroutine(OnChangeScene());
	}

	private IEnumerator OnChangeScene() {
		yield return new WaitForSeconds(1f);
		SceneManager.LoadScene(sceneName);
	}
}
