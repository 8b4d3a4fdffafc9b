/*
 * Loads the scene named Load_Scene as soon as this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CallLoadingGame : MonoBehaviour {


    void Start()
    {
        SceneManager.LoadScene("Load_Scene");
    }

	void Update () {
	
	}
}
