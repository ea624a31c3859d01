using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class MainMenuController : MonoBehaviour
{
    public VisualElement ui;
    public Button playButton;


    private void Awake()
    {
        // Set in Awake because OnEnable, which runs right after, queries it.
        ui = GetComponent<UIDocument>().rootVisualElement;
    }

    void OnEnable()
    {
        //ui isminde olan yerde PlayButton ismindeki element click olduğunda fonk çalıştır.
        playButton = ui.Q<Button>("PlayButton");
        // The document needs an element named PlayButton. "SampleScene" must be in the build
        // settings.
        playButton.clicked += OnPlayButtonClicked;
    }

    private void OnPlayButtonClicked()
    {
        //basıldığında oyun başlasın
        SceneManager.LoadScene("SampleScene");

    }

}
