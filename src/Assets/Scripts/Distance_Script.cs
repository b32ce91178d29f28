/*
 * Each frame, shows the rounded distance from the player to the Goal object. Once within 1 unit,
 * it sets the player's GameState to 10, clears the text and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Distance_Script : MonoBehaviour {
    GameObject player;
    GameObject goal;
    Text thisText;
    private void Start()
    {
        player  = GameObject.FindWithTag("Player");
        goal    = GameObject.Find("Goal");
        thisText = GetComponent<Text>();
    }
    private void Update()
    {
        float distance = Vector3.Distance(player.transform.position, goal.transform.position);
        if (distance > 1)
        {
            // F0 rounds to whole units, so a distance of 12.6 shows as 13.
            thisText.text = distance.ToString("F0");
        }
        else if (distance <= 1)
        {
            player.GetComponent<Movement_Script>().GameState = 10;
            thisText.text =string.Empty;
            GetComponent<Distance_Script>().enabled = false;
        }
        
    }
}
