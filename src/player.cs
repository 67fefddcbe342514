/*
 * Moves a CharacterController from static TouchControls axes, applying gravity every frame. It
 * drives Animator states and shows a frame rate readout. It reacts to trigger volumes by tag:
 * coins are destroyed, exit calls the Gamescreen end screen, and lose and win play animations.
 * Start needs scene objects named Fps and Script carrying Text and Gamescreen components.
 */
using UnityEngine;
using UnityEngine.UI;

public class player : MonoBehaviour
{
    private Text FPSText;
    public float speed = 2.0F;
    public float gravity = 20.0F;
    public float jumpSpeed;
    private Vector3 moveDirection = Vector3.zero;
    private Gamescreen gamescreen;
    Animator anim; 
    CharacterController controller;
    // Use this for initialization
    void Start()
    {
        FPSText = GameObject.Find("Fps").GetComponent<Text>();
        gamescreen = GameObject.Find("Script").GetComponent<Gamescreen>();
        controller = GetComponent<CharacterController>();
        anim = GetComponent<Animator>(); 
    }
    
    // Update is called once per frame
    void Update()
    {
        movePlayer();
        // This is the rate for one frame, not an average; a deltaTime of 0.02 shows 50.
        FPSText.text = "FPS: " + (1d / Time.deltaTime);
    }
	public void jump ()
    {
        anim.Play("jump-up");
    }
   
  public void con_anim()
    {
        anim.Play("front");
        anim.SetInteger("NewInt", 0);
    }
   public void jumping()
    {
        anim.Play("flip");
        anim.SetInteger("NewInt", 0);
    }



    void movePlayer()
    {
        if (controller.isGrounded)
        {
            // Direction is only rebuilt while grounded, so in the air the last horizontal velocity
            // carries on.
            moveDirection = new Vector3(0, 0, TouchControls.playerMoveAxsisTouch);
            moveDirection = transform.TransformDirection(moveDirection);
            moveDirection *= speed;

            if (moveDirection.magnitude > 0)
            {
                anim.SetBool("iswalk", true);

            }
            else
            {
                anim.SetBool("iswalk", false);

            }
        }
        // Gravity adds up in y every frame; at 20 with deltaTime 0.02, y drops by 0.4 per frame
        // until grounding rebuilds the vector.
        moveDirection.y -= gravity * Time.deltaTime;
        controller.Move(moveDirection * Time.deltaTime);
        // The turn amount is applied per frame and is not scaled by deltaTime.
        transform.Rotate(0f, TouchControls.playerTurnAxisTouch, 0f);
  } 
    void OnCollisionEnter(Collision collision)
    {
    }
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "coin")
        {
            Destroy(other.gameObject);
        }
        if (other.gameObject.tag == "exit")
        {
            Debug.Log("exitplayer-------------");
            gamescreen.endscreen();

        }
        if (other.gameObject.tag == "lose")
        {
            anim.Play("lose");
        }
        if (other.gameObject.tag == "win")
        {
            anim.Play("won");
        }

    }



}
