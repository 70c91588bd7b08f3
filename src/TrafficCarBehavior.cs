using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using EazyTools.SoundManager;

/// <summary>
/// Honks when the player first lies on its ray. canSound is never set back to true, so each car
/// sounds at most once.
/// </summary>
public class TrafficCarBehavior : MonoBehaviour
{
    //The direction this sprite is pointed. Has only two options, right (default) or left
    Vector2 dir;

    //The distance the ray will go 
    float distance = 200;


    bool canSound = true;

    void Start()
    {
        // rotation.y is the quaternion component, not an angle; a 180° turn about Y makes it
        // non-zero.
        if (transform.rotation.y != 0)
        {
            dir = Vector2.left;
        }
        else
        {
            dir = Vector2.right;
        }
    }
    void FixedUpdate()
    {
        //Cast a ray in "dir" only to "distance"
        RaycastHit2D[] hit = Physics2D.RaycastAll(transform.position, dir, distance);
        foreach (RaycastHit2D rayHit in hit)
        {
            //We see if the ray hit something and if it has the tag "Player" 
            if (rayHit.collider != null)
            {
                if (rayHit.collider.tag == "Player")
                {
                    if (canSound)
                    {
                        // Range(0, 101) yields 0 to 100, so the first horn plays 50 times in 101.
                        if (UnityEngine.Random.Range(0, 101) < 50)
                        {
                            SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficCarHorn1, 0.8f, 1f);
                        }
                        else
                        {
                            SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficCarHorn2, 0.8f, 1f);
                        }
                        canSound = false;
                    }
                }
            }
        }
        Debug.DrawRay(transform.position, dir * distance, Color.yellow, 0.05f);
    }
}
