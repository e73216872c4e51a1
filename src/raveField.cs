/*
 * Spawns a random prefab from effectsArray at random intervals, at a random point in a box centred
 * on this object. It launches the prefab without gravity toward a second random point in the same
 * box, mutes its audio and destroys it after lifetime seconds.
 */
using UnityEngine;

public class raveField : MonoBehaviour {
    public GameObject[] effectsArray;
    public Vector3 spawnArea;
    public Vector2 speedRange;

    public float blagado;

    public float lifetime;
    private float countdown;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        countdown -= Time.deltaTime;
        if(countdown <= 0){
            spawnRave();
            // countdown starts at zero, so the first Update spawns at once; each later gap is a
            // random time between 0 and blagado seconds.
            countdown = Random.Range(0, blagado);
        }
	}

    void spawnRave()
    {
        GameObject go = Instantiate(effectsArray[Random.Range(0, effectsArray.Length)], transform.position + randomPointInSpawnArea(), Quaternion.identity) as GameObject;
        go.transform.LookAt(gameObject.transform.position + randomPointInSpawnArea());
        go.AddComponent<Rigidbody>();
        go.GetComponent<Rigidbody>().velocity = go.transform.forward * Random.Range(speedRange.x, speedRange.y);
        go.GetComponent<Rigidbody>().useGravity = false;

        // Every prefab in effectsArray needs an AudioSource, or this line throws.
        go.GetComponent<AudioSource>().enabled = false;

        Destroy(go,lifetime);
    }

    Vector3 randomPointInSpawnArea()
    {
        // Each axis spans half the size on either side of zero: spawnArea.x of 10 gives -5 to 5.
        return new Vector3(Random.Range(spawnArea.x / 2 - spawnArea.x, spawnArea.x / 2), Random.Range(spawnArea.y / 2 - spawnArea.y, spawnArea.y / 2), Random.Range(spawnArea.z / 2 - spawnArea.z, spawnArea.z / 2));
    }
}
