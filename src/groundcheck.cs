/*
 * Holds references to a player controller, an animator and a rigidbody that are never assigned.
 * Start and all three 2D trigger callbacks have empty bodies.
 */
using UnityEngine;

public class groundcheck : MonoBehaviour {

    private Player_Contoller player;
    private Animator player_animator;
    private Rigidbody2D rigidbody;


    // Use this for initialization
    void Start()
    {

    }

    private void OnTriggerEnter2D(Collider2D area)

    {

    }

    private void OnTriggerStay2D(Collider2D area)
    {

    }

    private void OnTriggerExit2D(Collider2D area)
    {

    }

}
