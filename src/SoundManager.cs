/*
 * Holds the jump AudioSource, which Player finds by name and plays on each jump.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    AudioSource Jump;

    private void Awake()
    {
        Jump = GetComponent<AudioSource>();
    }

    public void JumpSound()
    {
        Jump.Play();
    }
}
