/*
 * Runs the main menu. Start wires each button's click handler, then shows the main panel and hides
 * the controls and credits panels. Each panel is toggled as a set: its text, its buttons and the
 * text's parent object. Moving between panels hides one set before showing the other.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public string sceneToLoad = string.Empty;
    public UnityEngine.UI.Text titleText;
    public UnityEngine.UI.Button startButton;
    public UnityEngine.UI.Button controlsButton;
    public UnityEngine.UI.Button creditsButton;
    public UnityEngine.UI.Button quitButton;

    public UnityEngine.UI.Text controlsText;
    public UnityEngine.UI.Button exitControlsButton;

    public UnityEngine.UI.Text creditsText;
    public UnityEngine.UI.Button exitCreditsButton;

    void Start()
    {
        startButton.onClick.AddListener(StartClicked);
        controlsButton.onClick.AddListener(ControlsClicked);
        creditsButton.onClick.AddListener(CreditsClicked);
        quitButton.onClick.AddListener(QuitClicked);

        exitControlsButton.onClick.AddListener(ExitControlsClicked);
        exitCreditsButton.onClick.AddListener(ExitCreditsClicked);

        // Panels are hidden before the main menu is shown. If a text's parent is shared between
        // panels, the last call decides whether that parent stays active.
        VisibleControls(false);
        VisibleCredits(false);
        VisibleMainMenu(true);
    }

    void Update()
    {
    }

    void VisibleMainMenu(bool isVisible)
    {
        titleText.gameObject.SetActive(isVisible);
        startButton.gameObject.SetActive(isVisible);
        controlsButton.gameObject.SetActive(isVisible);
        creditsButton.gameObject.SetActive(isVisible);
        quitButton.gameObject.SetActive(isVisible);
        // Deactivating the parent hides all its children too, so the per-element calls only show
        // while the parent is active.
        titleText.transform.parent.gameObject.SetActive(isVisible);
    }

    void VisibleControls(bool isVisible)
    {
        controlsText.gameObject.SetActive(isVisible);
        exitControlsButton.gameObject.SetActive(isVisible);
        controlsText.transform.parent.gameObject.SetActive(isVisible);
    }

    void VisibleCredits(bool isVisible)
    {
        creditsText.gameObject.SetActive(isVisible);
        exitCreditsButton.gameObject.SetActive(isVisible);
        creditsText.transform.parent.gameObject.SetActive(isVisible);
    }

    void StartClicked()
    {
        // An unset sceneToLoad logs an error and keeps the menu up instead of calling LoadScene.
        if(sceneToLoad == string.Empty)
        {
            Debug.LogError("[sceneToLoad] is not defined!");
            return;
        }

        SceneManager.LoadScene(sceneToLoad);
    }

    void ControlsClicked()
    {
        // Hides first and shows second, so a parent shared with the main menu ends up active.
        VisibleMainMenu(false);
        VisibleControls(true);
    }

    void ExitControlsClicked()
    {
        VisibleControls(false);
        VisibleMainMenu(true);
    }

    void CreditsClicked()
    {
        VisibleMainMenu(false);
        VisibleCredits(true);
    }

    void ExitCreditsClicked()
    {
        VisibleCredits(false);
        VisibleMainMenu(true);
    }

    void QuitClicked()
    {
        // Application.Quit has no effect when running in the editor.
        Application.Quit();
    }
}
