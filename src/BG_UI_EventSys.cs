/*
 * Drives mouse interaction for 3D menu buttons and switches between menus. Each frame it casts a
 * ray from the main camera through the cursor. A BG_UI_Button that is hit gets marked as hovered,
 * and on left-button release its OnClick is called. NewMenu hides the current menu and shows the
 * given one; Start takes a child named MainMenu as the first current menu.
 */
using UnityEngine;

public class BG_UI_EventSys : MonoBehaviour {
    Camera cam;
    public GameObject currentMenu;

    void Start()
    {
        cam = Camera.main;
        currentMenu = transform.FindChild("MainMenu").gameObject;
    }

    void Update()
    {
        mouseClick();
        mouseHover();
    }

    void mouseHover()
    {
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(ray.origin, ray.direction*10, Color.cyan);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.gameObject.GetComponent<BG_UI_Button>())
            {
                hit.transform.gameObject.GetComponent<BG_UI_Button>().hover = true;
            }
        }
    }

    void mouseClick()
    {
        // GetKeyUp is true only on the frame the left button is released.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction * 10, Color.red);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.gameObject.GetComponent<BG_UI_Button>())
                {
                    Debug.Log("Click on " + hit.transform.gameObject.name);
                    hit.transform.gameObject.GetComponent<BG_UI_Button>().OnClick();
                }
            }
        }
    }

    /// <summary>
    /// Passing the current menu again deactivates and then reactivates it, so it stays shown.
    /// </summary>
    public void NewMenu(GameObject newMenu)
    {
        currentMenu.SetActive(false);
        newMenu.SetActive(true);
        currentMenu = newMenu;
    }
}
