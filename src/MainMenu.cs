using UnityEngine;

/// <summary>
/// On "_Manager": shows the main menu again when the snake sends GameOver or GamePaused.
/// </summary>
public class MainMenu : MonoBehaviour {
  public GameObject menu;

  void GameOver () {
    menu.SetActive(true);
  }

  void GamePaused () {
    menu.SetActive(true);
  }
}
