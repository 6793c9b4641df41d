/*
 * Always hides the attached GameObject when Start runs.
 */
using UnityEngine;

public class iosOnly : MonoBehaviour {



    // Use this for initialization
    void Start() {
        // Runs once, before this object's first Update.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {

    }
}
