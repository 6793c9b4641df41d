using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour {
     
     // Use this for initialization
    void Start () {
        StartCoroutine(LoadGame());
    }

    public IEnumerator LoadGame()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("Game");

        while (!async.isDone)
        {
            yield return null;
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
