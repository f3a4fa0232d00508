/*
 * Plays the splash logos one after another, fading each in, holding it, then fading it out. After
 * the last logo it waits for the ResourceManager to stop running and starts the loading scene
 * through LoadingManager.FirstLoad. Once that scene has loaded, it hides its own canvas, loads the
 * root scene additively and destroys itself. m_currentLogoIndex is shared state: each coroutine
 * run advances it and then starts the run for the next logo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using Galnovo;

public class SplashScreen : MonoBehaviour
{
    [SerializeField]
    private float m_logoDuration = 3f;
    [SerializeField]
    private float m_fadeDuration = 0.5f;

    [SerializeField]
    private SceneField m_rootScene;
    [SerializeField]
    private SceneField m_loadingScene;

    [SerializeField]
    private Image[] m_logoList;
    private int m_currentLogoIndex;

    private const string START_SCENE = "MenuRoot";
    
    void Awake()
    {
        // Every logo starts hidden and is enabled only while its own fade sequence runs.
        foreach (Image logo in m_logoList)
            logo.gameObject.SetActive(false);

        Cursor.visible = false;
        // Starts the chain with the first logo, so the list must hold at least one image.
        StartCoroutine(NextLogo(m_logoList[m_currentLogoIndex]));
    }

    private IEnumerator NextLogo(Image logo)
    {
		logo.gameObject.SetActive(true);
		// Alpha is forced to zero first, so the cross-fade starts from fully transparent.
		logo.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
		yield return new WaitForSeconds(0.1f);
		logo.CrossFadeAlpha(1, m_fadeDuration, true);
		// The hold time counts from the start of the fade-in, so the logo stays fully visible for
		// m_logoDuration. With the defaults, each logo takes 0.1 + 3.5 + 0.5 = 4.1 s.
		yield return new WaitForSeconds(m_logoDuration + m_fadeDuration);
		logo.CrossFadeAlpha(0, m_fadeDuration, true);
		yield return new WaitForSeconds(m_fadeDuration);
		logo.gameObject.SetActive(false);

		m_currentLogoIndex++;
        // On lance le scene load pour le loading screen
        // on ne désactive pas le UISplashScene pour pouvoir le visualiser entre les scenes
        if (m_currentLogoIndex == m_logoList.Length)
        {
            //attendre le load du ResourceManager
            yield return new WaitWhile(() => ResourceManager.Instance.IsRunning);

            LoadingManager.FirstLoad(m_loadingScene, START_SCENE, this);

            yield return new WaitWhile(() => !SceneManager.GetSceneByName(m_loadingScene.SceneName).isLoaded);

            // The canvas is hidden rather than the object destroyed, because this coroutine must
            // keep running until the root scene finishes loading.
            GetComponent<Canvas>().enabled = false;

            yield return m_rootScene.LoadSceneAsync(LoadSceneMode.Additive);

            Destroy(gameObject);
        }
        else
            StartCoroutine(NextLogo(m_logoList[m_currentLogoIndex]));
    }
}
