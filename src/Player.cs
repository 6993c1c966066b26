/*
 * Drives the player. Update turns input into impulses, jumps and a friction slowdown, and
 * FixedUpdate caps speed, clears the jump flag near a platform and reloads the stage. Collisions
 * decide between a stomp and taking damage. Update sets jump and only FixedUpdate's ground ray
 * clears it. Stage scenes are "Scene0" plus stage, and FinishFlag reads coin.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    Rigidbody2D rigid;
    SpriteRenderer spriteRenderer;
    Animator anim;
    AudioSource Coin;
    CapsuleCollider2D Collider;
    public GameManager gameManager;

    public float friction;

    public float speed;
    public float maxSpeed;
    public float jumpPower;

    public int stage;

    public bool jump;

    public float collisionPower;

    public bool coin;

    bool restart;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        rigid = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        Collider = GetComponent<CapsuleCollider2D>();
        anim = GetComponent<Animator>();
        Coin = GetComponent<AudioSource>();
    }

    private void Update()
    {
        // OR-ing the key press keeps a press from any frame until FixedUpdate handles it.
        restart |= Input.GetKeyDown(KeyCode.R);

        if (this.gameObject.layer != 10)
        {
            float h = Input.GetAxisRaw("Horizontal") * speed;
            rigid.AddForce(Vector2.right * h, ForceMode2D.Impulse);

            if (Input.GetButtonDown("Jump") && !jump)
            {
                // Zeroing vertical speed first gives each jump the same height, however fast the
                // player was falling.
                rigid.velocity = new Vector2(rigid.velocity.x, 0);
                rigid.AddForce(Vector2.up * jumpPower, ForceMode2D.Impulse);
                jump = true;
                anim.SetBool("isJump", true);
                GameObject.Find("SoundManager").GetComponent<SoundManager>().JumpSound();
            }


            if (Input.GetButton("Horizontal"))
            {
                spriteRenderer.flipX = Input.GetAxisRaw("Horizontal") == -1;
                anim.SetBool("isWalk", true);
            }
            else
            {
                // With friction 0.3, horizontal speed drops to 30% each frame without input. On
                // ice, friction is 1, so the player keeps sliding.
                rigid.velocity = new Vector2(rigid.velocity.x * friction, rigid.velocity.y);
                anim.SetBool("isWalk", false);
            }
        }
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            // A stomp needs the player falling, above the enemy's centre, and touching an object
            // named exactly "Enemy". Any other contact with an Enemy-tagged object damages the
            // player.
            if (rigid.velocity.y < 0 && rigid.position.y > collision.transform.position.y && collision.gameObject.name == "Enemy")
            {
                rigid.velocity = new Vector2(0, rigid.velocity.y);
                rigid.AddForce(Vector2.up * collisionPower, ForceMode2D.Impulse);
                OnAttack(collision.transform);
            }
            else OnDamaged(collision.transform.position);
        }

        // Friction is set again on every collision, so touching anything not tagged icefloor
        // restores 0.3.
        if(collision.gameObject.tag == "icefloor")
        {
            friction = 1f;
        }
        else
        {
            friction = 0.3f;
        }

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "coin")
        {
            Coin.Play();
            other.gameObject.SetActive(false);
            coin = true;
        }

        if(other.tag == "Finish")
        {
            // For example, stage 1 loads Scene02, and the finish in Scene02 loads End.
            if(SceneManager.GetActiveScene().name != "Scene02")
            {
                SceneManager.LoadScene("Scene0" + (stage+1));
            }
            else
            {
                SceneManager.LoadScene("End");
            }    
        }
    }

    private void FixedUpdate()
    {
        if (Mathf.Abs(rigid.velocity.x) > maxSpeed)
        {
            rigid.velocity = new Vector2((rigid.velocity.x > 0 ? maxSpeed : maxSpeed * -1), rigid.velocity.y);
        }

        if (rigid.velocity.y <= 0)
        {
            RaycastHit2D rayHit = Physics2D.Raycast(rigid.position, Vector3.down, 1, LayerMask.GetMask("platform"));
            if (rayHit.collider != null)
            {
                // The ray is 1 unit long, but only hits closer than 0.8 count as landing.
                if (rayHit.distance < 0.8f)
                {
                    anim.SetBool("isJump", false);
                    jump = false;
                }
            }
        }

        // Pressing R or falling below -10 reloads the current stage and counts one more try.
        if(restart || (rigid.transform.position.y < -10 && SceneManager.GetActiveScene().name != "End"))
        {
            restart = false;
            gameManager.Try += 1;
            SceneManager.LoadScene("Scene0" + stage);
        }
    }

    void OnDamaged(Vector2 targetPos)
    {
        gameObject.layer = 10;
        Collider.enabled = false;


        spriteRenderer.color = new Color(1, 1, 1, 0.4f);
        // dir is +1 when the player is right of the enemy, so the knockback always pushes away.
        int dir = transform.position.x - targetPos.x > 0 ? 1 : -1;
        rigid.AddForce(new Vector2(dir * collisionPower, 10), ForceMode2D.Impulse);
    }

    void OnAttack(Transform enemy)
    {
        enemy.GetComponent<Enemy>().OnDamaged();
    }
}
