/*
 * Makes a 3D menu button grow and play a sound while hovered, and fires a UnityEvent when clicked.
 * Something else must set hover every frame, as BG_UI_EventSys does by raycast. Update consumes
 * the flag and snaps back to the starting scale when it is not set.
 */
using UnityEngine;
using UnityEngine.Events;

public class BG_UI_Button : MonoBehaviour {
    public AudioClip mouseOverSound;
    public UnityEvent m_event;
    public bool hover;
    public bool interactable = true;
    private Vector3 initialScale;
    private Vector3 maxScale;


    void Start()
    {
        initialScale = transform.localScale;
        maxScale = initialScale * 1.1f;
    }

    void Update()
    {
        if (hover)
        {
            // The sound plays only on the first hovered frame, while the scale still equals the
            // starting one.
            if (gameObject.transform.localScale == initialScale)
            {
                if (GetComponent<AudioSource>() != null) {
                    GetComponent<AudioSource>().PlayOneShot(mouseOverSound, 0.15f);
                }
            }
            if (gameObject.transform.localScale.x < maxScale.x)
            {
                // Grows 1% per frame until the button is about 10% larger, then clamps to
                // maxScale.
                gameObject.transform.localScale = gameObject.transform.localScale * 1.01f;
            }
            else if (gameObject.transform.localScale.x > maxScale.x)
            {
                gameObject.transform.localScale = maxScale;
            }
        }
        else
        {
            gameObject.transform.localScale = initialScale;
        }
        hover = false; //reset hover, so it will have to be called again 
    }

    public void OnClick()
    {
        m_event.Invoke();
    }

    public void onClick()
    {
        m_event.Invoke();
    }
}
