/*
 * Loads the scene named Lobby when the A key is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FakeUILol : MonoBehaviour {


	void Start () {
	}
	
	void Update () {
	    if (Input.GetKeyDown(KeyCode.A))
        {
            SceneManager.LoadScene("Lobby");
        }
	}
}
