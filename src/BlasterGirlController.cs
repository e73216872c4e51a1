/*
 * Empty behaviour with no work in Start or Update.
 */
using UnityEngine;
using UnityEngine.Networking;


public class BlasterGirlController : MonoBehaviour {


    void Start()
    {

    }

    void Update()
    {

    }

}
