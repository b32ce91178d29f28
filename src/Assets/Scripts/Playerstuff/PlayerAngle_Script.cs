/*
 * Shows the player's quaternion z each frame to two decimals, for example 0.0149 as 0.01, the
 * value Movement_Script compares against ±0.02.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerAngle_Script : MonoBehaviour {
    GameObject player;
    Text thisText;
    private void Start()
    {
        player = GameObject.FindWithTag("Player");
        thisText = GetComponent<Text>();
    }
    private void Update()
    {
        float playerRotAngle = player.transform.rotation.z;
        thisText.text = playerRotAngle.ToString("F2");
    }
}
