/*
 * Reloads the active scene whenever the R key is released.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class RCC_ResetScene : MonoBehaviour {

	void Update () {
		if (Input.GetKeyUp(KeyCode.R))
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

}
