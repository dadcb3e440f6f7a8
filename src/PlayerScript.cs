/*
 * Controls a 2D player. FixedUpdate turns the body toward the mouse, checks for ground with
 * raycasts and applies horizontal motion and jumping. Depending on Equipped, it then either edits
 * tiles through ProceduralTiles or handles aiming and shooting. Update chooses an animator state
 * from values that FixedUpdate leaves behind, reports the position to ProceduralTiles, handles
 * pause and moves the hotbar selector. Horizontal motion is applied with Translate, while jumps
 * set the Rigidbody2D's vertical velocity.
 */
using System.Collections;
using UnityEngine;

using UnityEngine.UI;
using TMPro;

public class PlayerScript : MonoBehaviour{
    
    private Rigidbody2D rb2D;
    private Animator animator;
    private BoxCollider2D bc2D;

    [SerializeField]
    private GameObject worldGen;

    [Header("Controles : ")]
    [SerializeField]
    private KeyCode upKeyCode;
    [SerializeField]
    private KeyCode downKeyCode;
    [SerializeField]
    private KeyCode leftKeyCode;
    [SerializeField]
    private KeyCode rightKeyCode;
    [SerializeField]
    private KeyCode InteractKeyCode;
    [SerializeField]
    private KeyCode JumpKeyCode;
    [SerializeField]
    private KeyCode sprintKeyCode;
    [SerializeField]
    private Unity.VisualScripting.MouseButton leftMouseButton;
    [SerializeField]
    private Unity.VisualScripting.MouseButton rightMouseButton;
    [SerializeField]
    private KeyCode pauseMenuButton;


    [Header("Variables de Movimiento : ")]
    [SerializeField]
    private float speed;
    [Header("Variables de Movimiento : ")]
    [SerializeField]
    private float sprintSpeed;
    [SerializeField]
    private float walkAcceleration;
    [SerializeField]
    private float groundDeceleration;
    [SerializeField]
    private float airAcceleration;
    [SerializeField]
    private float airDeceleration;
    /// <summary>
    /// Only x is used; it is applied through Translate, apart from the Rigidbody2D velocity.
    /// </summary>
    private Vector2 velocity;
    private float moveInput;
    private bool grounded;

    [Header("Variables de Salto : ")]
    [SerializeField]
    private LayerMask layerForJump;
    [SerializeField]
    private float jumpHeight;
    [SerializeField]
    private float extendRayCast;
    /// <summary>
    /// Stays true only while the jump key has been held continuously since the player last touched
    /// the ground.
    /// </summary>
    private bool holdJump;

    [Header("Animaciones : ")]
    [SerializeField]
    private bool activeMetalBall;
    [SerializeField]
    private bool Equipped;

    [SerializeField]
    private GameObject staticFrontArm;
    [SerializeField]
    private GameObject staticBackArm;
    [SerializeField]
    private GameObject head;
    [SerializeField]
    private GameObject handObject;
    [SerializeField]
    private SpriteRenderer MetalBall;
    
    private int state;

    private bool aiming;
    private bool shooting;
    private bool aimBackWards;
    /// <summary>
    /// Compared with the current state's shortNameHash, so Animator state names must match these
    /// strings.
    /// </summary>
    int idle = Animator.StringToHash("Idle"), walk = Animator.StringToHash("Walk"), reverseWalk = Animator.StringToHash("ReverseWalk"),
        jumpUp = Animator.StringToHash("JumpUp"), jumpMax = Animator.StringToHash("JumpMax"), jumpDown = Animator.StringToHash("JumpDown"),
        aim = Animator.StringToHash("Aim"), shoot = Animator.StringToHash("Shoot");
    float shootTime = 0.61f;
    /// <summary>
    /// True when a new shot may start; shootEnumerator sets it back after shootTime seconds.
    /// </summary>
    bool shootTimer = true;
    int run = Animator.StringToHash("Run");
    int reverseRun = Animator.StringToHash("ReverseRun");

    [SerializeField]
    private GameObject tileText;
    /// <summary>
    /// Hotbar slot 1 to 9. It starts at 0, and the first SelectTile without scrolling wraps it to
    /// 9.
    /// </summary>
    private int tile;
    /// <summary>
    /// Needs at least nine entries; slot n uses index n-1.
    /// </summary>
    public float[] posHotBar;
    public GameObject SelectHotBar;

    private void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
        bc2D = GetComponent<BoxCollider2D>();
        animator = GetComponent<Animator>();

    }
    private void Update()
    {
        Animations();
        worldGen.GetComponent<ProceduralTiles>().PlayerPos = transform.position;

        PauseMenu();

        SelectTile();
    }
    
    private void FixedUpdate()
    {

        // Facing is frozen during a shot so the shoot animation keeps its direction.
        if (shooting == false)
        {
            rotateArms();
        }
        
        grounded = IsGrounded();
        
        if (!aiming && !shooting)
        {
            // Aiming or shooting passes 0 as the target speed, so the player slows to a stop while
            // jumping is still handled.
            movement(Input.GetKey(sprintKeyCode) ? sprintSpeed : speed);
        }
        else
        {
            movement(0);
        }
        if (!Equipped)
        {
            // Right button breaks and left button places; both act every fixed step while held,
            // and both can act in the same step.
            if (Input.GetMouseButton(1))
            {
                BreakBlock();
            }
            if (Input.GetMouseButton(0))
            {
                SetTile(GetTile());
            }
        }
        else
        {
            // A shot needs aiming from an earlier step (right button), a left click and a free
            // shootTimer. Releasing right afterward clears shooting early, but shootTimer still
            // waits for the coroutine.
            if (aiming && Input.GetMouseButton(0) && shootTimer)
            {
                shooting = true;
                shootTimer = false;
                StartCoroutine("shootEnumerator");
            }
            else if (Input.GetMouseButton(1))
            {
                aiming = true;
            }
            else
            {
                aiming = false;
                shooting = false;
            }
        }

   
    }
    private void SelectTile()
    {
        // Moves one slot per frame whatever the scroll amount; the checks below wrap it, so
        // scrolling up from 9 gives 10 and then 1.
        if(Input.mouseScrollDelta.y > 0)
        {
            tile ++;
        }
        else if (Input.mouseScrollDelta.y < 0)
        {
            tile --;
        }

        if(tile > 9)
        {
            tile -= 9;
        }
        if(tile < 1)
        {
            tile += 9;
        }
        switch (tile)
        {
            case 1:
                SelectHotBar.transform.localPosition = new Vector2(posHotBar[0], SelectHotBar.transform.localPosition.y);
                break;
            case 2:
                SelectHotBar.transform.localPosition = new Vector2(posHotBar[1], SelectHotBar.transform.localPosition.y);
                break;
            case 3:
                SelectHotBar.transform.localPosition = new Vector2(posHotBar[2], SelectHotBar.transform.localPosition.y);
                break;
            case 4:
                SelectHotBar.transform.localPosition = new Vector2(posHotBar[3], SelectHotBar.transform.localPosition.y);
                break;
            case 5:
                SelectHotBar.transform.localPosition = new Vector2(posHotBar[4], SelectHotBar.transform.localPosition.y);
                break;
            case 6:
                SelectHotBar.transform.localPosition = new Vector2(posHotBar[5], SelectHotBar.transform.localPosition.y);
                break;
            case 7:
                SelectHotBar.transform.localPosition = new Vector2(posHotBar[6], SelectHotBar.transform.localPosition.y);
                break;
            case 8:
                SelectHotBar.transform.localPosition = new Vector2(posHotBar[7], SelectHotBar.transform.localPosition.y);
                break;
            case 9:
                SelectHotBar.transform.localPosition = new Vector2(posHotBar[8], SelectHotBar.transform.localPosition.y);
                break;
        }
    }
    private int GetTile()
    {
        // Maps the hotbar slot to the tile id sent to ProceduralTiles, so slot 6 places tile 7.
        // Any other value, such as the initial 0, gives 0.
        switch (tile)
        {
            case 1:
                return 1;
            case 2:
                return 2;
            case 3:
                return 3;
            case 4:
                return 4;
            case 5:
                return 5;
            case 6:
                return 7;
            case 7:
                return 16;
            case 8:
                return 13;
            case 9:
                return 15;
            default:
                return 0;
        }
    }
    
    private void BreakBlock()
    {
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        worldGen.GetComponent<ProceduralTiles>().DeleteTile(mousePos);
    }
    private void SetTile(int tile)
    {
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        worldGen.GetComponent<ProceduralTiles>().SetTile(tile, mousePos);
    }
    private void PauseMenu()
    {
        if (Input.GetKeyDown(pauseMenuButton))
        {
            SceneControlls.PauseGame();
        }
    }
    private void Animations()
    {
        state = getState();
        // Switches only when the wanted state differs from layer 0's current one, so a playing
        // clip is not restarted every frame; a duration of 0 switches instantly.
        if (state != animator.GetCurrentAnimatorStateInfo(0).shortNameHash)
        {
            animator.CrossFade(state, 0, 0);
        }
    }
    
    private int getState()
    {
        // In the air the state follows vertical speed: above 1 is rising, -0.1 to 1 is the peak,
        // and below -0.1 is falling. Shooting, then aiming, win over movement on the ground.
        if (!grounded && rb2D.velocity.y > 1)
        {
            return jumpUp;
        }
        else if (!grounded && rb2D.velocity.y >= -0.1 && rb2D.velocity.y <= 1 )
        {
            return jumpMax;
        }
        else if (!grounded && rb2D.velocity.y < - 0.1 )
        {
            return jumpDown;
        }
        else if (grounded)
        {
            if (shooting)
            {
                return shoot;
            }
            else if (aiming)
            {
                return aim;
            }
            else if (moveInput > 0 && aimBackWards && Input.GetKey(sprintKeyCode))
            {
                return reverseRun;
            }
            else if (moveInput > 0 && aimBackWards && !Input.GetKey(sprintKeyCode))
            {
                return reverseWalk;
            }
            else if (moveInput > 0 && !aimBackWards && Input.GetKey(sprintKeyCode))
            {
                return run;
            }
            else if (moveInput > 0 && !aimBackWards && !Input.GetKey(sprintKeyCode))
            {
                return walk;
            }
            else if (moveInput < 0 && aimBackWards && Input.GetKey(sprintKeyCode))
            {
                return run;
            }
            else if (moveInput < 0 && aimBackWards && !Input.GetKey(sprintKeyCode))
            {
                return walk;
            }
            else if (moveInput < 0 && !aimBackWards && Input.GetKey(sprintKeyCode))
            {
                return reverseRun;
            }
            else if (moveInput < 0 && !aimBackWards && !Input.GetKey(sprintKeyCode))
            {
                return reverseWalk;
            }
        
        }
        
        return idle;
    }

    private void movement(float speed)
    {
        // GetAxisRaw gives unsmoothed -1, 0 or 1 from keys and reads the Horizontal axis, not the
        // serialized left and right keys.
        moveInput = Input.GetAxisRaw("Horizontal");
        float acceleration;
        float decceleration;
        // Check if player is on air or ground
        if (grounded)
        {
            acceleration = walkAcceleration;
            decceleration = groundDeceleration;
        }
        else
        {
            acceleration = airAcceleration;
            decceleration = airDeceleration;
        }
        // Deccelerate when player is going to the opposite direction
        if((velocity.x > 0 && moveInput < 0) ||(velocity.x < 0 && moveInput > 0))
        {
            velocity.x = Mathf.MoveTowards(velocity.x, 0 , decceleration * Time.fixedDeltaTime);
        }
        else if (moveInput != 0)
        {
            velocity.x = Mathf.MoveTowards(velocity.x, speed * moveInput, acceleration * Time.fixedDeltaTime);
        }
        else
        {
            velocity.x = Mathf.MoveTowards(velocity.x, 0, decceleration * Time.fixedDeltaTime);
            // Update reassigns state from getState, so this value lasts only until the next
            // Animations call.
            state = idle;
        }

        // Touching the ground re-arms the jump. Once the key is released in the air, holdJump
        // stays false until the player lands again.
        if (grounded)
        {
            holdJump = true;
        }
        // Hold Jump
        if (Input.GetKey(JumpKeyCode) && holdJump)
        {
            holdJump = true;
        }
        else
        {
            holdJump = false;
        }
        // Jump 
        if (holdJump && grounded)
        {
            // While grounded and holding jump, the upward velocity is reset to jumpHeight every
            // fixed step.
            rb2D.velocity = new Vector2(rb2D.velocity.x, jumpHeight);
        }
        else if (!holdJump)
        {
            // Without a held jump, any upward velocity is halved each fixed step, so releasing
            // early gives a shorter jump.
            if (rb2D.velocity.y > 0)
            {
                rb2D.velocity = new Vector2(rb2D.velocity.x, rb2D.velocity.y / 2);
            }
            holdJump = false;
        }
            
        // Move character
        transform.Translate(velocity * Time.fixedDeltaTime);
    }

    void rotateArms()
    {
        // The angle's only effect is through Rotate, which sets the facing flags and flips.
        float angle = MouseDirectionAngle();
        angle = Rotate(angle);
    }
    private float Rotate(float angle)
    {
        // An angle strictly between 90 and 270 means the mouse is left of the player, so the body
        // scale and the MetalBall sprite flip. The returned angle is mirrored, so 135 becomes 45.
        if (angle > 90 && angle < 270)
        {
            aimBackWards = true;
            angle = 180 - angle;
            transform.localScale = new Vector3(-1f, transform.localScale.y);
            MetalBall.flipX = true;
        }
        else
        {
            aimBackWards = false;
            transform.localScale = new Vector3(1f, transform.localScale.y);
            MetalBall.flipX = false;
        }

        return angle;
    }
    private float MouseDirectionAngle()
    {
        float diferenceX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - transform.position.x;
        float diferenceY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y - transform.position.y;

        // Atan2 gives -180 to 180, which is shifted to 0 to 360. A mouse down and to the left
        // gives -135, which becomes 225 and faces backwards.
        float angle = (Mathf.Atan2(diferenceY, diferenceX) * Mathf.Rad2Deg);

        if (angle < 0)
        {
            angle += 360;
        }

        return angle;
    }

   private bool IsGrounded()
    {
        // Casts first from the bottom middle of the collider. If that misses, it casts from the
        // left and right bottom corners, starting 0.119 units higher, and returns grounded if any
        // ray hits layerForJump within extendRayCast.
        RaycastHit2D raycastC = Physics2D.Raycast(new Vector2(bc2D.bounds.center.x, bc2D.bounds.center.y - bc2D.bounds.extents.y), Vector2.down, extendRayCast, layerForJump);
        // The DrawRay calls only draw editor debug lines and do not affect the result.
        Debug.DrawRay(new Vector3(bc2D.bounds.center.x, bc2D.bounds.center.y - bc2D.bounds.extents.y), Vector2.down * extendRayCast, Color.red);
        
        if(raycastC.collider == null)
        {
            
            raycastC = Physics2D.Raycast(new Vector2(bc2D.bounds.center.x - bc2D.bounds.extents.x, bc2D.bounds.center.y - bc2D.bounds.extents.y + 0.119f), Vector2.down, extendRayCast, layerForJump);
            Debug.DrawRay(new Vector3(bc2D.bounds.center.x - bc2D.bounds.extents.x, bc2D.bounds.center.y - bc2D.bounds.extents.y), Vector2.down * extendRayCast, Color.green);
        }
        if (raycastC.collider == null)
        {
            raycastC = Physics2D.Raycast(new Vector2(bc2D.bounds.center.x + bc2D.bounds.extents.x, bc2D.bounds.center.y - bc2D.bounds.extents.y + 0.119f), Vector2.down, extendRayCast, layerForJump);
            Debug.DrawRay(new Vector3(bc2D.bounds.center.x + bc2D.bounds.extents.x , bc2D.bounds.center.y - bc2D.bounds.extents.y), Vector2.down * extendRayCast, Color.green);
        }


        return (raycastC.collider != null);
    }

    public void reposition()
    {
        // Moves to the fixed world point (50, 100) with z 0.
        gameObject.transform.position = new Vector3(50, 100);
    }

    /// <summary>
    /// Started by its name string, so renaming the method breaks StartCoroutine. After shootTime
    /// seconds it ends the shot and allows the next one.
    /// </summary>
    IEnumerator shootEnumerator()
    {
        yield return new WaitForSeconds(shootTime);
        shootTimer = true;
        shooting = false;

        Debug.Log("dispare!");
    }

    public void Equip()
    {
        // Makes FixedUpdate's mouse buttons aim and shoot instead of editing tiles.
        Equipped = true;
        handObject.SetActive(true);
    }
    public void Unequip()
    {
        Equipped = false;
        handObject.SetActive(false);
    }
    
}
