/*
 * Keeps its child birds hidden until the player enters this trigger, then shows them and slides
 * the whole flock left on a repeating timer. An ObstacleDestroy-tagged collider stops the motion
 * and destroys the flock.
 */
using UnityEngine;

public class Birds_FromLeft_Script : MonoBehaviour {
    GameObject[] BirdsObject;
    // Use this for initialization
    void Start () {
        BirdsObject = new GameObject[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            BirdsObject[i] = transform.GetChild(i).gameObject;
            BirdsObject[i].SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                BirdsObject[i].SetActive(true);
            }
            InvokeRepeating("MoveBirds", 0.0f, 0.1f);
        }
        else if(other.tag == "ObstacleDestroy")
        {
            CancelInvoke("MoveBirds");
            Destroy(gameObject);
        }
        
    }

    void MoveBirds()
    {
        // Each call moves 10 × Time.deltaTime units, which is the last frame's duration, not the
        // 0.1 s call interval.
        transform.Translate(Vector3.left * 10 * Time.deltaTime);
    }
}
