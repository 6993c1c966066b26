/*
 * Clears the persistent play time and try count when the start button is clicked, then loads
 * Scene00.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class start : MonoBehaviour
{
    GameManager gameManager;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    public void OnClick()
    {
        gameManager.playTime = 0;
        gameManager.Try = 0;
        SceneManager.LoadScene("Scene00");
    }
}
