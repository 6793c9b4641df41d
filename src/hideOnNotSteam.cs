/*
 * Hides the attached GameObject as soon as the scene starts.
 */
using UnityEngine;

public class hideOnNotSteam : MonoBehaviour {



    // Use this for initialization
    void Start() {
        // Deactivating also hides children and stops later Update calls.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {

    }
}
