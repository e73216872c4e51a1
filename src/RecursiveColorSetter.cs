/*
 * setColor stores a colour and applies it to this object and its children. It sets "_Color" on the
 * material of each Renderer, SpriteRenderer and ParticleRenderer, and the colour of each Light.
 */
using UnityEngine;

public class RecursiveColorSetter : MonoBehaviour {
	public Color myColor;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setColor(Color color)
	{
		myColor = color;
		// GetComponentsInChildren includes this object itself, and by default only active objects.
		Renderer[] renderersForChildren = GetComponentsInChildren<Renderer>();
        SpriteRenderer[] spriteRenderersForChildren = GetComponentsInChildren<SpriteRenderer>();
        ParticleRenderer[] particleRenderersForChildren = GetComponentsInChildren<ParticleRenderer>();
		Light[] lightsForChildren = GetComponentsInChildren<Light>();
		for (int i = 0; i < renderersForChildren.Length; i++)
		{
			// Reading .material gives each renderer its own material instance, so recolouring one
			// object leaves shared materials elsewhere untouched.
			renderersForChildren[i].material.SetColor("_Color", myColor);
		}
		for(int i = 0; i < spriteRenderersForChildren.Length; i++)
        {
			spriteRenderersForChildren[i].material.SetColor("_Color", myColor);
		}
		for (int i = 0; i < particleRenderersForChildren.Length; i++)
		{
            particleRenderersForChildren[i].material.SetColor("_Color", myColor);
		}
		for(int i = 0; i < lightsForChildren.Length; i++)
        {
			lightsForChildren[i].color = myColor;
        }
	}
}
