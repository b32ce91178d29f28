/*
 * Runs the player's state machine in GameState: 0 stands still, 1 walks to the rope, 2 balances
 * and walks on it, 3 has fallen, 10 creeps toward the goal and 11 has won. TouchTutorial and
 * ContinueGame set 1, RestArea_Script sets 0 and then 2, and Distance_Script sets 10. Collisions
 * drive the other changes. While balancing, EnemyBalance pushes the player and the touch pads
 * steer it back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Movement_Script : MonoBehaviour {
    public  int GameState;

    private Audio_Script audio_Script;
    private EnemyBalance enemyBalance;

    private GameObject rope;

    private Vector3 ropePosition;

    private GameObject youWin_Button, rotLeft_Joy, rotRight_Joy;
    public GameObject restContinue_Button;

    private void Start()
    {
        // timeScale is global and survives scene loads, so a pause or win that set it to 0 would
        // otherwise carry into the reloaded scene.
        Time.timeScale = 1;
        audio_Script = GameObject.Find("Audio_Manager").GetComponent<Audio_Script>();
        enemyBalance = GetComponent<EnemyBalance>();
        GameState = 0;

        // Found before being hidden because GameObject.Find ignores inactive objects; the continue
        // button follows the same order.
        youWin_Button = GameObject.Find("YouWin_Button");
        youWin_Button.SetActive(false);

        rotLeft_Joy = GameObject.Find("RotLeft_Joy");
        rotRight_Joy = GameObject.Find("RotRight_Joy");

        restContinue_Button = GameObject.Find("RestContinueGame_Button");
        restContinue_Button.SetActive(false);
    }

    void Update () {
        GameObject player = GameObject.Find("Player");
        float playerRotAngle = player.transform.rotation.z;
        if (Time.timeScale == 1)
        {
            if (GameState == 1)
            {
                transform.Translate(Vector3.forward * 0.03f);

            }
            else if (GameState == 2)
            {
                CheckJoysticks();
                // On the rope, the player advances only while nearly level, with z under 0.02 in
                // size (about 2.3 degrees). The walking sound restarts only after it has finished.
                if (playerRotAngle > -0.02 && playerRotAngle < 0.02)
                {
                    transform.Translate(Vector3.forward * 0.08f);
                    audio_Script.Play_Sound_01_Audio();
                }

            }
            else if (GameState == 10)
            {
                transform.Translate(Vector3.forward * 0.01f);

                // Near the goal, turns the player's box collider back on if it is off, and hands
                // the body back to physics.
                if (!gameObject.GetComponent<BoxCollider>().enabled)
                {
                    gameObject.GetComponent<BoxCollider>().enabled = true;
                    gameObject.GetComponent<Rigidbody>().isKinematic = false;
                }
            }
        }
    }

    void CheckJoysticks()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            // A touch counts only when it lies over one pad and not the other, and is starting,
            // held or moving. Each counted touch turns the player 3 degrees that frame, so touches
            // on both pads cancel out.
            if (rotLeft_Joy.GetComponent<GUITexture>().HitTest(Input.GetTouch(i).position))
            {
                if (!rotRight_Joy.GetComponent<GUITexture>().HitTest(Input.GetTouch(i).position))
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began || Input.GetTouch(i).phase == TouchPhase.Stationary || Input.GetTouch(i).phase == TouchPhase.Moved)
                    {
                        RotateLeft();
                    }
                }
            }

            else if (rotRight_Joy.GetComponent<GUITexture>().HitTest(Input.GetTouch(i).position))
            {
                if (!rotLeft_Joy.GetComponent<GUITexture>().HitTest(Input.GetTouch(i).position))
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began || Input.GetTouch(i).phase == TouchPhase.Stationary || Input.GetTouch(i).phase == TouchPhase.Moved)
                    {

                        RotateRight();
                    }
                }
            }
        }
    }

    void RotateLeft()
    {
        transform.Rotate(Vector3.forward * 3);
    }

    void RotateRight()
    {
        transform.Rotate(Vector3.back * 3);
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.name == "RightFall" || other.gameObject.name == "LeftFall")
        {
            audio_Script.Play_Sound_03_Audio();
            // Turning off the fall zone's collider and clearing kinematic lets the player drop
            // through under physics; GameState 3 also stops the camera from following.
            other.gameObject.GetComponent<BoxCollider>().enabled = false;
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
            GameState = 3;
            StopCoroutine(enemyBalance.StartAttack_Timer());
        }
        else if (other.gameObject.name == "RopeThin")
        {
            // Only a rope contact made while walking starts balancing; kinematic mode keeps
            // physics from moving the player on the rope.
            if(GameState == 1)
            {
                gameObject.GetComponent<Rigidbody>().isKinematic = true;
                GameState = 2;
                StartCoroutine(enemyBalance.StartAttack_Timer());
            }
        }
        else if (other.gameObject.name == "YouWinStopPlayer")
        {
            GameObject.Find("Audio_Manager").GetComponent<Audio_Script>().Play_Sound_04_Audio();
            StopPlayer_HeWon();
            GameState = 11;
        }
        else if (other.gameObject.name == "RestartZone")
        {
            RestartScene();
        }
       
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.name == "DyingSoundZone")
        {
            audio_Script.Play_Sound_02_Audio();
        }
    }

    public void StopPlayer_HeWon()
    {
        Time.timeScale = 0;
        youWin_Button.SetActive(true);
    }

    public void ContinueGame()
    {
        restContinue_Button.SetActive(false);
        GameState = 1;
    }

    public void RestartScene()
    {
        SceneManager.LoadScene("NewYork");
    }
}
