/*
 * Pushes the player at random while it balances on the rope. Movement_Script starts
 * StartAttack_Timer when the player reaches the rope; each pass waits 0.01–0.05 s, picks a push
 * direction and starts the next pass. Update applies the chosen push, a single 0.8-degree turn,
 * only in GameState 2, then clears the direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemyBalance : MonoBehaviour {

    private Movement_Script movement_Script;
    public int gameState;
    private float TimerMin;
    private float TimerMax;
    private float RandomAttack_Timer;
    void Start () {
        movement_Script = GetComponent<Movement_Script>();
        gameState = movement_Script.GameState;

        TimerMin = 0.01f;
        TimerMax = 0.05f;
        RandomAttack_Timer = Random.Range(TimerMin, TimerMax);

        attackDirection = AttackDirection.none;
    }

    enum AttackDirection {
        none, left, right
    };
    AttackDirection attackDirection;

    private int RandomAttack;

    void Update () {
        if (movement_Script.GameState == 2)
        {
            if (attackDirection == AttackDirection.left)
            {
                RotatePlayer_Left();
                attackDirection = AttackDirection.none;
            }
            else if (attackDirection == AttackDirection.right)
            {
                RotatePlayer_Right();
                attackDirection = AttackDirection.none;
            }
        }
    }

    public IEnumerator StartAttack_Timer()
    {
        yield return new WaitForSeconds(RandomAttack_Timer);
        attackDirection = AttackDirection.none;
        RandomAttack_Timer = Random.Range(TimerMin, TimerMax);
        RandomAttack_Player();
        StartCoroutine(StartAttack_Timer());
    }

    void RotatePlayer_Left()
    {
        transform.Rotate(Vector3.forward * 0.8f);
    }

    void RotatePlayer_Right()
    {
        transform.Rotate(Vector3.back * 0.8f);
    }

    void RandomAttack_Player()
    {
        GameObject player = GameObject.Find("Player");
        // rotation.z is the quaternion's z component, not an angle in degrees; for a pure tilt
        // about z it equals sin(angle/2), for example about 0.017 at 2 degrees.
        float playerRotAngle = player.transform.rotation.z;
        RandomAttack = Random.Range(0, 3);
        // A level player gets a random push or none, since Random.Range(0, 3) yields 0, 1 or 2. A
        // tilted player is pushed the way it already leans, because for a tilt about z, Rotate
        // about Vector3.back lowers z and Rotate about Vector3.forward raises it.
        if (playerRotAngle == 0)
        {
            switch (RandomAttack)
            {
                case 0:
                    attackDirection = AttackDirection.none;
                    break;
                case 1:
                    attackDirection = AttackDirection.left;
                    break;
                case 2:
                    attackDirection = AttackDirection.right;
                    break;
            }
        }
        else if (playerRotAngle < 0)
        {
            attackDirection = AttackDirection.right;
        }
        else if (playerRotAngle > 0)
        {
            attackDirection = AttackDirection.left;
        }
    }
}
