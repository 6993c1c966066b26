/*
 * Quits the application when its button is clicked.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    public void OnClick()
    {
        Application.Quit();
    }
}
