/*
 * Follows the player at the offset the two had at Start, and stops following once the player's
 * GameState becomes 3, which is set when it hits a fall zone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Camera_Script : MonoBehaviour {

    private GameObject player;
    private Vector3 playerDist;
    private Movement_Script movement_Script;
    private void Start()
    {
        player = GameObject.FindWithTag("Player");
        playerDist = player.transform.position - transform.position;
        movement_Script = GameObject.Find("Player").GetComponent<Movement_Script>();
    }

    // Update is called once per frame
    void Update () {
        if (movement_Script.GameState != 3)
        {
            transform.position = player.transform.position - playerDist;
        }
	}
}
