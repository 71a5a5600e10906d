/*
 * Small shared helpers: a relayed scene-loaded event, a fixed frame rate, a random range and an
 * in-place shuffle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public static class AAUtils
{
    /// <summary>
    /// Raised after each scene load.
    /// </summary>
    public static UnityEvent OnSceneLoaded = new UnityEvent();

    static AAUtils()
    {
        // Runs once, when the class is first used, so scene loads before that are not relayed.
        SceneManager.sceneLoaded += (scene, mode) => OnSceneLoaded.Invoke();
    }

    public static void InitFrameRate()
    {
        Application.targetFrameRate = 60;
    }

    public static float RandomRange(float min, float max)
    {
        return Random.Range(min, max);
    }

    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // j ranges over 0..i inclusive because the int Random.Range excludes its max.
            int j = Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }
}
