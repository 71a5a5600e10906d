/*
 * Drives a one-shot burst of physics-driven sprite pieces through a single static instance set in
 * Awake. Awake records each piece's rest position and freezes it. DOExplosion swaps the intact
 * circle for the pieces, flings them and fades them out. Reset, or the end of each piece's fade,
 * puts the pieces back at rest and hidden.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class SpriteExplode : MonoBehaviour
{
    private static SpriteExplode instance;
    public List<SpriteRenderer> listSprites;
    public SpriteRenderer spriteCircle;
    void Awake()
    {
        instance = this;
        // GetComponentsInChildren without includeInactive skips inactive objects, so the pieces
        // must be active when Awake runs. Each renderer found needs a SpriteExplodeElement and a
        // Rigidbody2D, or these loops throw.
        listSprites = transform.GetComponentsInChildren<SpriteRenderer>().ToList();
        foreach (var item in listSprites)
        {
            item.GetComponent<SpriteExplodeElement>().DOSavePosition();
            item.GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }

    public static void Reset()
    {
        // Both static entry points do nothing until an instance's Awake has run.
        if (instance == null)
        {
            return;
        }
        instance.spriteCircle.gameObject.SetActive(true);
        foreach (var item in instance.listSprites)
        {
            item.gameObject.SetActive(false);
            item.GetComponent<SpriteExplodeElement>().ResetPosition();
            item.GetComponent<Rigidbody2D>().isKinematic = true;
            item.color = Color.white;
        }
    }

    public static void DOExplosion()
    {
        if (instance == null)
        {
            return;
        }
        instance.spriteCircle.gameObject.SetActive(false);
        foreach (var item in instance.listSprites)
        {
            item.gameObject.SetActive(true);
            // When the 0.7 s fade ends, each piece is restored the way Reset does it, and its
            // rotation and velocity are also cleared for the next explosion.
            item.DOFade(0, 0.7f).OnComplete(() =>
            {
                item.gameObject.SetActive(false);
                item.GetComponent<SpriteExplodeElement>().ResetPosition();
                item.transform.localEulerAngles = Vector3.zero;
                item.GetComponent<Rigidbody2D>().isKinematic = true;
                item.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                item.color = Color.white;
            });
            // The body is made dynamic before the force is added because impulses and torque do
            // not move kinematic bodies. The impulse has x in [-5, 5] and y in [10, 20], so pieces
            // always burst upward.
            item.GetComponent<Rigidbody2D>().isKinematic = false;
            item.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(10f, 20f)), ForceMode2D.Impulse);
            item.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-1000f, 1000f));
        }
    }


}
