/*
 * Scissors with two knife children that close when their handle is hit. Activate hands collision
 * from the root box to the knives and makes physics ignore layer 11 against layers 12 and 13. A
 * handle hit by a layer in ActivateLayer starts a closing coroutine that rotates both knives. Near
 * the end of the close, the 11 to 13 collisions come back. Blade contacts explode balloons at any
 * time, but break Breakable objects only after closing has begun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScissorsObject : BaseObject, IChildCollisionHandler
{
    public GameObject Knife1;
    public GameObject Knife2;
    public LayerMask ActivateLayer;
    public LayerMask BreakeLayer;

    private bool _isClosed;

    #region Base

    public override void Start()
    {
        base.Start();
    }

    public override void Activate()
    {
        base.Activate();
        GetComponent<BoxCollider2D>().enabled = false;
        Knife1.GetComponent<Collider2D>().enabled = true;
        Knife2.GetComponent<Collider2D>().enabled = true;

        // Resetting this makes the blade unable to break anything until the handle triggers again.
        _isClosed = false;

        Physics2D.IgnoreLayerCollision(11, 12, true);
        Physics2D.IgnoreLayerCollision(11, 13, true);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        GetComponent<BoxCollider2D>().enabled = true;
        Knife1.GetComponent<Collider2D>().enabled = false;
        Knife2.GetComponent<Collider2D>().enabled = false;

        // Only z is zeroed, which undoes any rotation from CloseScissors.
        Knife1.transform.localEulerAngles = new Vector3(Knife1.transform.localEulerAngles.x, Knife1.transform.localEulerAngles.y, 0);
        Knife2.transform.localEulerAngles = new Vector3(Knife2.transform.localEulerAngles.x, Knife2.transform.localEulerAngles.y, 0);
    }

    public override void SetSpriteColor(Color color)
    {
        Knife1.GetComponent<SpriteRenderer>().color = color;
        Knife2.GetComponent<SpriteRenderer>().color = color;
    }

    #endregion

    #region IChildCollisionHandler

    public void OnChildObjectCollisionEnter2D(Collision2D collisionInfo, GameObject child)
    {
        if (!GameManager.IsGameStarted) return;

        // The mask test holds only when the hit object's layer bit is already in ActivateLayer.
        // For layer 8, bit 256 must be set, so the OR leaves the mask unchanged.
        if (child.name.Equals("Handle") && ActivateLayer == (ActivateLayer | (1 << collisionInfo.gameObject.layer)))
        {
            StartCoroutine(CloseScissors());
        }
        else if (child.name.Equals("Blade"))
        {
            if (_isClosed && collisionInfo.gameObject.GetComponent<Breakable>())
            {
                var breakable = collisionInfo.gameObject.GetComponent<Breakable>();
                breakable.Break();
            }

            if (collisionInfo.gameObject.GetComponent<BalloonObject>())
            {
                var balloon = collisionInfo.gameObject.GetComponent<BalloonObject>();
                balloon.Explode();
            }
        }
    }

    #endregion

    IEnumerator CloseScissors()
    {
        ObjectSoundAudioSource.Play();
        // Set before the rotation starts, so the blade can break objects during the whole swing.
        _isClosed = true;

        // Each frame turns each knife by 1 degree. Starting from 0, this takes about 23 frames,
        // and deactivation stops it early.
        while (Knife1.transform.localEulerAngles.z < 23)
        {
            if (!isActive) break;

            Knife1.transform.localEulerAngles = new Vector3(Knife1.transform.localEulerAngles.x, Knife1.transform.localEulerAngles.y, Knife1.transform.localEulerAngles.z + 1);
            Knife2.transform.localEulerAngles = new Vector3(Knife2.transform.localEulerAngles.x, Knife2.transform.localEulerAngles.y, Knife2.transform.localEulerAngles.z + 1);
            yield return null;

            // After about 20 degrees, layer 11 collides with 13 again, while 12 stays ignored.
            if (Knife1.transform.localEulerAngles.z > 20)
            {
                Physics2D.IgnoreLayerCollision(11, 13, false);
            }

        }

        Debug.Log("closed");
    }
}
