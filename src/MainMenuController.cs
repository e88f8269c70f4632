/*
 * Switches between the main, ship-selection and options panels by toggling their GameObjects; the
 * options menu holds audio and video sub-panels. Start clears the saved coin timer and restores
 * the time scale so the next match starts fresh. Choosing a ship loads the Level scene through the
 * persistent LevelLoader.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    [SerializeField] private RectTransform mainMenu;

    [SerializeField] private RectTransform shipMenu;

    [SerializeField] private RectTransform optionMenu;
    [SerializeField] private RectTransform audioPainel;
    [SerializeField] private RectTransform videoPainel;

    private void Start()
    {
        PlayerPrefs.SetFloat("timeSpwCoin", 0f);

        Time.timeScale = 1;

        mainMenu.gameObject.SetActive(true);
        shipMenu.gameObject.SetActive(false);
        optionMenu.gameObject.SetActive(false);
    }

    #region MAINMENU

    public void play_button()
    {
        mainMenu.gameObject.SetActive(false);
        shipMenu.gameObject.SetActive(true);
        optionMenu.gameObject.SetActive(false);
    }

    public void selectShip_button()
    {
        // LevelLoader.instance must already be set, either from this scene or from an earlier
        // scene that kept it with DontDestroyOnLoad.
        LevelLoader.instance.loadLevel("Level");

        mainMenu.gameObject.SetActive(false);
        shipMenu.gameObject.SetActive(false);
        optionMenu.gameObject.SetActive(false);
    }

    public void options_button()
    {
        mainMenu.gameObject.SetActive(false);
        shipMenu.gameObject.SetActive(false);
        optionMenu.gameObject.SetActive(true);

        // Options always opens on the audio panel.
        audioPainel.gameObject.SetActive(true);
        videoPainel.gameObject.SetActive(false);
    }

    public void video_button()
    {
        audioPainel.gameObject.SetActive(false);
        videoPainel.gameObject.SetActive(true);
    }

    public void open_mainMenu()
    {
        mainMenu.gameObject.SetActive(true);
        shipMenu.gameObject.SetActive(false);
        optionMenu.gameObject.SetActive(false);
    }

    public void quit_button()
    {
        Application.Quit();
    }
    #endregion
}
