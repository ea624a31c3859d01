/*
 * Shows and hides the UI Toolkit pause menu and freezes time while it is open. Escape, OnPauseMenu
 * and the Resume button all keep isDisplay, the menu's display style and Time.timeScale in step.
 * isDisplay is public so Health can force the menu open when the player dies.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class PauseMenuController : MonoBehaviour
{
    VisualElement ui;
    Button restartButton;
    Button quitButton;
    Button resumeButton;
    public bool isDisplay;
    PlayerInput playerInput;

    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        ui = GetComponent<UIDocument>().rootVisualElement;
    }

    private void Start()
    {
        // The menu is hidden at start, matching isDisplay's default of false.
        ui.style.display = DisplayStyle.None;
    }

    void Update()
    {
        // Escape toggles the menu: when closed it opens and pauses, and when open it closes and
        // resumes at time scale 1.
        if (Input.GetKeyDown(KeyCode.Escape) && !isDisplay)
        {
            Time.timeScale = 0;
            isDisplay = true;
            ui.style.display = DisplayStyle.Flex;

        }
        else if (Input.GetKeyDown(KeyCode.Escape) && isDisplay)
        {
            Time.timeScale = 1;
            isDisplay = false;
            ui.style.display = DisplayStyle.None;
        }

    }

    public void OnPauseMenu()
    {
        if (!isDisplay)
        {
            Time.timeScale = 0;
            isDisplay = true;
            ui.style.display = DisplayStyle.Flex;
        }
        else
        {
            Time.timeScale = 1;
            isDisplay = false;
            ui.style.display = DisplayStyle.None;
        }
    }



    /// <summary>
    /// OnEnable runs after Awake, so ui is already set when the buttons are looked up by name.
    /// </summary>
    void OnEnable()
    {
        //onenable überinde bütün verilmesi lazım. 
        restartButton = ui.Q<Button>("RestartButton");
        restartButton.clicked += OnRestartButtonClicked;

        resumeButton = ui.Q<Button>("ResumeButton");
        resumeButton.clicked += OnResumeButtonClicked;

        quitButton = ui.Q<Button>("QuitButton");
        quitButton.clicked += OnQuitButtonClicked;
    }
    #region Pause Ektranındaki Butonlar
    private void OnRestartButtonClicked()
    {
        //mevcut sahneyi yeniden başlatıyoruz. 
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private void OnResumeButtonClicked()
    {
        Time.timeScale = 1;
        ui.style.display = DisplayStyle.None;
        isDisplay = false;
    }
    private void OnQuitButtonClicked()
    {
        //basıldığında çıkışı yapıyoruz.
        Application.Quit();
    }
    #endregion
}
