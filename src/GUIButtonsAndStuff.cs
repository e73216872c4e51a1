/*
 * Public actions for UI buttons and events: resetting the level, quitting, showing a notification,
 * loading a scene and destroying an object.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UIWidgets;

public class GUIButtonsAndStuff : MonoBehaviour {

    GameObject[] allObjects;

    [SerializeField]
    Notify notifyAutoHide;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void ResetLevel()
    {
        Debug.Log("Level Reset hath BEGUN!");
        // Includes inactive objects, so players and dummies that were switched off are found,
        // reactivated and reset.
        allObjects = FindObjectsOfType<GameObject>(true);
        for (int i = allObjects.Length - 1; i >= 0; i = i-1)
        {
            // An object carrying both playerLife and targetDummy goes through both branches and is
            // reset twice.
            if (allObjects[i].GetComponent<playerLife>())
            {
                allObjects[i].SetActive(true);
                allObjects[i].GetComponent<playerLife>().Reset();
                Debug.Log(allObjects[i].name + " is being reset.");
            }
            if (allObjects[i].GetComponent<targetDummy>())
            {
                allObjects[i].SetActive(true);
                allObjects[i].GetComponent<targetDummy>().Reset();
                Debug.Log(allObjects[i].name + " is being reset.");
            }
        }
        Debug.Log("Level Reset hath ENDED!!");
    }

    public void CloseApplication()
    {
        Application.Quit();
    }

    public void KillNotification(string note)
    {
        // Shows the note through a notification taken from the serialized notifyAutoHide template.
        notifyAutoHide.Template().Show(note);
    }

    public void LoadLevel(string level)
    {
        SceneManager.LoadScene(level);
    }

    public void DestroyAnObject(GameObject doomed)
    {
        Destroy(doomed);
    }
}
