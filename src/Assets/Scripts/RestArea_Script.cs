/*
 * Entering this trigger halts the player with GameState 0 and shows the continue button. Leaving
 * it sets GameState back to 2 and destroys the zone, so it acts once. ShowVideoAd only prints a
 * message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestArea_Script : MonoBehaviour {
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<Movement_Script>().GameState = 0;
            GameObject player = GameObject.FindWithTag("Player");
            player.GetComponent<Movement_Script>().restContinue_Button.SetActive(true);
            ShowVideoAd();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            GameObject player = GameObject.FindWithTag("Player");
            player.GetComponent<Movement_Script>().GameState = 2;
            Destroy(gameObject);
        }
    }
    private void ShowVideoAd()
    {
        print("Video is SHown Here");
    }
}
