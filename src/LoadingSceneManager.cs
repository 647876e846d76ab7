/*
 * Loads the Game scene asynchronously as soon as this scene starts, yielding each frame until
 * loading completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class LoadingSceneManager : MonoBehaviour
{
   

    IEnumerator Start()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("Game");
        while (!async.isDone)
        {
            yield return null;
        }
       
    }


}
