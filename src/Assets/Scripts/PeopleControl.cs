/*
 * Every frame, hides each People-tagged object more than 20 units from the Player, and turns those
 * in range to face the player horizontally and shows them again. The list of people is gathered
 * once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;


public class PeopleControl : MonoBehaviour
{
    GameObject[] Peoples;
    GameObject player;
    int Dist;

    // Start is called before the first frame update
    void Start()
    {
        Peoples = GameObject.FindGameObjectsWithTag("People"); //People은 여러개니까 Objects 배열임
        player = GameObject.FindWithTag("Player"); //Player는 하나니까 Object임
        Dist = 20;
    }

    // Update is called once per frame
    void Update()
    {
        DistanceCheck();
    }

    void DistanceCheck()
    {
        foreach (GameObject People in Peoples)
        {
            float distance = Vector3.Distance(player.transform.position, People.transform.position);

            // The check is strictly greater, so a person exactly 20 units away stays visible.
            if (distance>Dist)
            {
                if (People.activeSelf)
                {
                    People.SetActive(false);
                }
            }

            else
            {
                Vector3 relativePos = People.transform.position;
                // Using the person's own height keeps the rotation level, so they turn only around
                // the vertical axis.
                Vector3 targetPosition = new Vector3(player.transform.position.x, relativePos.y, player.transform.position.z);
                Quaternion rotation = Quaternion.LookRotation(targetPosition - relativePos);
                People.transform.rotation = rotation;

                if (!People.activeSelf)
                {
                    People.SetActive(true);
                }
            }

        }

    }

}
