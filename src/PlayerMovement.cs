/*
 * Drives a Rigidbody character from the keyboard axes using one of two control schemes, chosen by
 * useScreenMovement. The first walks relative to the camera and turns the body toward the
 * direction of travel. The second walks relative to the body and turns it with the mouse. Update
 * handles per-frame work: animator parameters, mouse turning, jumping and footstep audio.
 * FixedUpdate sets the horizontal velocity and adds extra gravity while falling, and both read the
 * isGrounded flag, which only the collision callbacks and a jump change.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [Header("Komponenty")]
    public Animator myAnimator; 

    [Header("Nastavení pohybu")]
    public float speed = 5f;
    public float mouseSensitivity = 200f;
    public float jumpForce = 5f;
    public float fallMultiplier = 2.5f;
    public bool isControllable;

    [Header("Režimy ovládání")]
    [Tooltip("Zapni pro 1. level (W = nahoru po obrazovce). Vypni pro normální pohled (myš + úkroky).")]
    public bool useScreenMovement; 
    [Tooltip("Jak rychle se postava otočí po směru chůze (pro 1. level)")]
    public float rotationSpeed = 10f;

    private Rigidbody rb;
    private bool isGrounded;

    [Header("Zvuky (Reproduktory)")]
    public AudioSource footstepSource1; 
    public AudioSource footstepSource2; 
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // A timeScale of zero is treated as paused, and the whole frame is skipped, including the
        // animator and footstep updates.
        if (Time.timeScale == 0f) return;

        if (!isControllable)
        {
            if (myAnimator != null)
            {
                myAnimator.SetFloat("Speed", 0f);
                myAnimator.SetFloat("MoveX", 0f);
                myAnimator.SetFloat("MoveZ", 0f);
                myAnimator.SetBool("IsGrounded", isGrounded);
            }
            return;
        }

        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        // Screen mode sends the plain magnitude to Speed and the other mode sends the squared one.
        // For full diagonal input (1, 1) these are about 1.41 and 2.
        float magnitudeSquared = new Vector2(horizontal, vertical).sqrMagnitude;
        float magnitude = new Vector2(horizontal, vertical).magnitude;

        if (myAnimator != null)
        {
            // In screen mode the body already faces its direction of travel, so all motion is
            // reported as forward (MoveZ) with no sideways part.
            if (useScreenMovement)
            {
                myAnimator.SetFloat("Speed", magnitude);
                myAnimator.SetFloat("MoveX", 0f);
                myAnimator.SetFloat("MoveZ", magnitude);
            }
            else
            {
                myAnimator.SetFloat("Speed", magnitudeSquared);
                myAnimator.SetFloat("MoveX", horizontal);
                myAnimator.SetFloat("MoveZ", vertical);
            }

            myAnimator.SetBool("IsGrounded", isGrounded);
        }


        if (!useScreenMovement)
        {
            // Only yaw is changed here: the horizontal mouse delta times mouseSensitivity times
            // frame time. For example, 0.5 × 200 × 0.016 turns the body about 1.6 degrees this
            // frame.
            float moveX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
            transform.Rotate(Vector3.up * moveX);
        }

        if (Input.GetKeyDown(KeyCode.Space) && isGrounded)
        {
            rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
            // Cleared at once so that another jump needs a new contact reported by
            // OnCollisionStay.
            isGrounded = false;
            if (myAnimator != null) myAnimator.SetTrigger("JumpTrigger"); // Spustí skok
        }

        if (footstepSource1 != null && footstepSource2 != null)
        {
            // Footsteps play only while an axis exceeds 0.1 and the body is touching something.
            // One of the two sources is picked at random, and only when neither is already
            // playing, so steps do not overlap.
            if ((Mathf.Abs(horizontal) > 0.1f || Mathf.Abs(vertical) > 0.1f) && isGrounded && isControllable)
            {
                if (!footstepSource1.isPlaying && !footstepSource2.isPlaying)
                {
                    if (Random.Range(0, 2) == 0) footstepSource1.Play();
                    else footstepSource2.Play();
                }
            }
            else
            {
                if (footstepSource1.isPlaying) footstepSource1.Pause();
                if (footstepSource2.isPlaying) footstepSource2.Pause();
            }
        }
    }

    void FixedUpdate()
    {
        if (!isControllable) return;

        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        Vector3 moveDir;

        if (useScreenMovement)
        {
            // Camera forward and right are flattened onto the ground plane and renormalized, so
            // camera pitch does not shrink or tilt the movement.
            Transform camTransform = Camera.main.transform;

            Vector3 forwardDir = camTransform.forward;
            Vector3 rightDir = camTransform.right;

            forwardDir.y = 0f;
            rightDir.y = 0f;
            forwardDir.Normalize();
            rightDir.Normalize();

            // Normalizing makes diagonal input as fast as straight input. Zero input gives a zero
            // vector, so moveDir is either zero or exactly speed long.
            moveDir = (forwardDir * vertical + rightDir * horizontal).normalized * speed;

            if (moveDir.magnitude > 0.1f)
            {
                Quaternion lookRot = Quaternion.LookRotation(new Vector3(moveDir.x, 0, moveDir.z));
                // The body turns part of the way each step. With rotationSpeed 10 and a 0.02 s
                // step, it covers 0.2 of the remaining angle.
                transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.fixedDeltaTime * rotationSpeed);
            }
        }
        else
        {

            moveDir = (transform.forward * vertical + transform.right * horizontal).normalized * speed;
        }

        // Only the horizontal velocity is overwritten. The vertical component is kept so that
        // jumps and gravity still act.
        rb.linearVelocity = new Vector3(moveDir.x, rb.linearVelocity.y, moveDir.z);

        if (rb.linearVelocity.y < 0)
        {
            // While falling, this adds (fallMultiplier − 1) times gravity on top of normal
            // gravity. With 2.5 and a gravity of −9.81, that is about −14.7 m/s² more, or 2.5×
            // gravity in total.
            rb.linearVelocity += Vector3.up * Physics.gravity.y * (fallMultiplier - 1) * Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// Any contact at all, floor or wall, counts as grounded, and leaving any collider clears the
    /// flag.
    /// </summary>
    void OnCollisionStay(Collision collision) { isGrounded = true; }
    void OnCollisionExit(Collision collision) { isGrounded = false; }
}
