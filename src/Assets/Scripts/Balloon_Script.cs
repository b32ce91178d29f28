/*
 * Hides its child balloons until the player enters this trigger, then shows them and lifts the
 * whole group on a repeating timer. An ObstacleDestroy-tagged collider stops the lift and destroys
 * the group.
 */
using UnityEngine;

public class Balloon_Script : MonoBehaviour {

    GameObject[] balloons;

	// Use this for initialization
	void Start () {
        balloons = new GameObject[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            balloons[i] = transform.GetChild(i).gameObject;
            balloons[i].SetActive(false);
        }
	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                balloons[i].SetActive(true);
            }
            // Calls MoveBalloonsUp right away, then every 0.1 s, until CancelInvoke stops it.
            InvokeRepeating("MoveBalloonsUp", 0.0f, 0.1f);
        }
        else if (other.tag == "ObstacleDestroy")
        {
            CancelInvoke("MoveBalloonsUp");
            Destroy(gameObject);
        }

    }

    void MoveBalloonsUp()
    {
        transform.Translate(Vector3.up * 5 * Time.deltaTime);
    }
}
