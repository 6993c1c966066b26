/*
 * Moves an enemy left, right or not at all on a repeating two-second Think, and turns it back
 * early when a downward ray just ahead finds no platform. OnDamaged, called when the player stomps
 * it, moves it to layer 10, which stops the patrol so it drops and is destroyed below y -10.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    Rigidbody2D rigid;
    Animator anim;
    SpriteRenderer sr;
    CapsuleCollider2D collider2d;

    public float EnemySpeed;

    public int NextMove;

    AudioSource audioPlay;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        collider2d = GetComponent<CapsuleCollider2D>();
        sr = GetComponent<SpriteRenderer>();
        audioPlay = GetComponent<AudioSource>();

        Invoke("Think", 2);
    }

    void FixedUpdate()
    {
        if (this.gameObject.layer != 10)
        {
            rigid.velocity = new Vector2(NextMove * EnemySpeed, rigid.velocity.y);

            // The probe point sits 0.6 units ahead in the walking direction. With NextMove 0 it
            // sits at the enemy's own x.
            Vector2 frontVec = new Vector2(rigid.position.x + NextMove * 0.6f, rigid.position.y);

            Debug.DrawRay(frontVec, Vector3.down, new Color(0, 1, 0));

            RaycastHit2D rayHit = Physics2D.Raycast(frontVec, Vector3.down, 2, LayerMask.GetMask("platform"));

            if (rayHit.collider == null)
            {
                NextMove = NextMove * -1;
                sr.flipX = NextMove == 1;
                // Dropping the pending Think keeps the reversed direction for a full two seconds
                // before the next random choice.
                CancelInvoke();
                Invoke("Think", 2);
            }
        }

        if (rigid.position.y < -10)
        {
            Destroy(gameObject);
        }
    }

    void Think()
    {
        // The integer Range excludes its maximum, so NextMove is -1, 0 or 1.
        NextMove = Random.Range(-1, 2);

        anim.SetInteger("WalkSpeed", NextMove);
        if (NextMove != 0)
        {
            sr.flipX = NextMove == 1;
        }

        float NextThinkTime = Random.Range(2f, 5f);

        Invoke("Think", 2);
    }

    public void OnDamaged()
    {
        audioPlay.Play();
        this.gameObject.layer = 10;
        sr.color = new Color(1, 1, 1, 0.4f);
        sr.flipY = true;
        rigid.AddForce(new Vector2(0, 10), ForceMode2D.Impulse);
        collider2d.enabled = false;
    }
}
