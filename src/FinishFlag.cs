/*
 * Keeps the finish flag faded and its collider off until the player holds the coin. After that it
 * shows the flag fully and lets the player touch it to finish the stage.
 */
using UnityEngine;

public class FinishFlag : MonoBehaviour
{
    SpriteRenderer sr;
    BoxCollider2D Collider;
    public Player player;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        Collider = GetComponent<BoxCollider2D>();
    }
    private void Start()
    {
        sr.color = new Color(1, 1, 1, 0.4f);
        Collider.enabled = false;
    }

    private void Update()
    {
        if (player.coin)
        {
            sr.color = new Color(1, 1, 1);
            Collider.enabled = true;
        }
    }
}
