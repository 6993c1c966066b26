/*
 * Each frame, writes the shared play time, rounded to one decimal, and the try count on two lines
 * of a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class timeAndTry : MonoBehaviour
{
    public Text myScore;
    GameManager gameManager;
    float roundedTime;

    private void Awake()
    {
        myScore = GameObject.Find("Playtime").GetComponent<Text>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void Update()
    {
        // For example, 12.34 becomes Round(123.4) = 123, and times 0.1 gives 12.3.
        roundedTime = Mathf.Round(gameManager.playTime * 10) * 0.1f;
        myScore.text = roundedTime.ToString() + "\n" + gameManager.Try.ToString();
    }
}
