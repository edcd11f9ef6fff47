using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// On the "SceneLoading" prefab: the loading screen shows from the moment it is added, the scene changes a frame later
public class SceneLoadingBehaviour : MonoBehaviour
{
    public void Load(string sceneName)
    {
        StartCoroutine(LoadAfterShown(sceneName));
    }

    IEnumerator LoadAfterShown(string sceneName)
    {
        yield return new WaitForEndOfFrame();
        SceneManager.LoadScene(sceneName);
    }
}
