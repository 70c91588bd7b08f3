/*
 * Plays the drop-to-cart sound on this object's first 2D collision only, with a random 0.9 to 1.1
 * third argument.
 */
using EazyTools.SoundManager;
using UnityEngine;

public class PhysicFoodController : MonoBehaviour
{
    bool soundPlayed;
    void OnCollisionEnter2D(Collision2D other)
    {
        if (soundPlayed)
        {
            return;
        }
        soundPlayed = true;
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIProductDropToCart, 0.6f, Random.Range(0.9f, 1.1f));
    }
}
