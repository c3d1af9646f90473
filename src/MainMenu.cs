using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu panel; Play hides it and starts the game from the configured start level.
/// </summary>
public class MainMenu : MonoBehaviour
{
    [Header("UI References")]
    public GameObject menuRoot; // корневой объект меню (панель), который будем скрывать
    public Button playButton;
    public Button exitButton;

    private void Start()
    {
        // При запуске показываем меню
        ShowMenu();
        
        // Привязываем события кнопок (если есть)
        if (playButton != null)
            playButton.onClick.AddListener(OnPlayClicked);
        if (exitButton != null)
            exitButton.onClick.AddListener(OnExitClicked);
    }

    // Метод для показа меню (вызывается из GameManager при возврате в меню)
    public void ShowMenu()
{
    if (menuRoot != null)
        menuRoot.SetActive(true);
    else
        gameObject.SetActive(true); // fallback: активируем сам объект, если menuRoot не назначен
    Debug.Log("MainMenu shown");
}

    // Метод для скрытия меню
    private void HideMenu()
{
    if (menuRoot != null)
        menuRoot.SetActive(false);
    else
        gameObject.SetActive(false); // fallback: деактивируем сам объект
}

    private void OnPlayClicked()
    {
        HideMenu();
        
        // Запускаем игру
        if (GameManager.Instance != null)
        {
            GameManager.Instance.StartGame();
        }
        else
        {
            Debug.LogError("GameManager not found!");
        }
    }

    private void OnExitClicked()
    {
        // Выход из игры
        Application.Quit();
    }
}
