/*
 * Runs a splash sequence on a GUI texture: it starts black, fades to grey, holds for waitTime
 * seconds, fades back to black at twice the speed, then shows the loading screen and loads the
 * menu scene half a second later. Each coroutine starts the next one when it finishes.
 */
using UnityEngine;
using System.Collections;

public class SplashManager : MonoBehaviour
{

    public LoadingScript loadingScript;
    public float waitTime = 1.0f;
    public float fadeSpeed = 2.0f;
    
    private void Awake() {
        guiTexture.color = Color.black;
    }

    private void Start() {
        StartCoroutine(FadeOut());
    }

    IEnumerator SplashWaiter() {
        // Measures the wait in level-load time, checked once per physics step.
        float startTime = Time.timeSinceLevelLoad;
        float currentTime;
        do {
            yield return new WaitForFixedUpdate();		
            currentTime = Time.timeSinceLevelLoad;
        } while(currentTime - startTime < waitTime );

        StartCoroutine(FadeIn());
    }
    IEnumerator FadeIn() {
        while(guiTexture.color != Color.black) {
            guiTexture.color = Color.Lerp(guiTexture.color, Color.black, fadeSpeed * 2 * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        loadingScript.ShowLoadingScreen();
        // LoadMenu is called by its name as a string, so renaming the method would silently break
        // this delayed call.
        Invoke("LoadMenu", 0.5f);
    }
    IEnumerator FadeOut() {
        while(guiTexture.color != Color.grey) {
            guiTexture.color = Color.Lerp(guiTexture.color, Color.grey, fadeSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(SplashWaiter());
    }
    private void LoadMenu() {
        Application.LoadLevel(Helper.SceneEnum.Menu.ToString());
    }
}
