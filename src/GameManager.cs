/*
 * Keeps a single GameManager across scene loads and adds up play time in every scene except End.
 * Player raises Try, and the start button resets both values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    Player player;

    public float playTime;

    public int Try;

    private void Awake()
    {
        // The first instance finds only itself and persists, while a copy in a later loaded scene
        // finds two and destroys itself.
        if (FindObjectsOfType<GameManager>().Length == 1)
        {
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    private void Update()
    {
        if (SceneManager.GetActiveScene().name != "End")
        {
            playTime += Time.deltaTime;
        }
    }
}
