// Stand-in for the fracturing add-on (FracturedObject): plain, as GameManager.doExplosionEnd is false.
using System;
using UnityEngine;

public class FracturedObject : MonoBehaviour
{
    public void ResetChunks()
    {
    }

    public void ResetAllChunkVisitedFlags()
    {
    }

    public void Explode(Vector3 position, float force)
    {
        Console.WriteLine("[fracture] explode");
    }
}
