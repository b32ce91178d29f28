/*
 * StartGame plays two sounds, sets the player's GameState to 1 so it starts walking, then destroys
 * this tutorial object.
 */
using UnityEngine;

public class TouchTutorial : MonoBehaviour {

    public void StartGame()
    {
        GameObject.Find("Audio_Manager").GetComponent<Audio_Script>().Play_Sound_00_Audio();
        GameObject.Find("Audio_Manager").GetComponent<Audio_Script>().Play_Sound_04_Audio();
        GameObject player = GameObject.FindWithTag("Player");
        player.GetComponent<Movement_Script>().GameState = 1;
        Destroy(gameObject);
    }
}
