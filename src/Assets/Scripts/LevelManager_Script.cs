/*
 * Toggles pause from the Escape key or from PauseGame, but only while the player is balancing
 * (GameState 2). Pausing shows the menu and sets timeScale to 0, which also freezes
 * Movement_Script, whose Update moves the player only at timeScale 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager_Script : MonoBehaviour {

    public bool hasTutorial;
    Movement_Script movement_Script;
    GameObject pauseMenu;
    private void Start()
    {
        hasTutorial = false;
        movement_Script = GameObject.FindWithTag("Player").GetComponent<Movement_Script>();
        // GameObject.Find skips inactive objects, so the menu has to be found before it is hidden.
        pauseMenu = GameObject.Find("PauseMenu");
        pauseMenu.SetActive(false);
    }

    private void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            PauseGame();
        }
    }

    public void PauseGame()
    {
        if (movement_Script.GameState == 2)
        {
            if (Time.timeScale != 0)
            {
                pauseMenu.SetActive(true);
                Time.timeScale = 0;
                print("paused");
            }
            else
            {
                pauseMenu.SetActive(false);
                Time.timeScale = 1;
                print("Unpaused");
            }
        }
    }
}
