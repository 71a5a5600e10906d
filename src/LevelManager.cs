/*
 * Builds randomized level configurations from the inspector's "Create level" context menu.
 * DOAction first fills the static ease list, then GenLevel creates 1000 LevelConfig entries. Each
 * constructor reads that list, so it must be filled before any config is made. Each config draws
 * its nail count, timing intervals, ease, distances and offsets at random, so generating again
 * changes every level.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Null until DOAction runs; GetEase indexes it by level modulo its count, so level 17 with 10
    /// eases uses entry 7.
    /// </summary>
    public static List<Ease> list = null;

    #region level 
    [Header("Level generate")]
    public List<LevelConfig> levelList;
    private int levelCount = 1000;
    private int startNail = 3;
    [System.NonSerialized]
    public int maxNail = 24;
    private int maxInterval = 3;
    private int minNailInterval = 2;
    [System.Serializable]
    public class LevelConfig
    {
        public int level;
        public int nailNumb;
        public int pieceNumber;
        public float dist;
        public float distTotal;
        public List<float> decal;

        public Ease easeType;
        public List<IntervalCount> intervalCount;
        public LevelConfig(int level)
        {
            this.level = level;
            easeType = GetEase();
            if (GameManager.spawnCoins)
            {
                // Cycles through 1 to 4 with the level, so level 6 gets 3 pieces.
                pieceNumber = level % 4 + 1;
            }
            else
            {
                pieceNumber = 0;
            }
            int rand = UnityEngine.Random.Range(-1, 2);
            int min = 3; // min nail
            int max = 15;// max nail
            nailNumb = max;
            if (min + level + rand < max)
            {
                nailNumb = min + level + rand;
            }
            // The integer Range excludes its upper bound: level 22 gives 22 % 15 = 7, so 2 to 6,
            // plus 22 % 5 = 2, for 4 to 8 nails.
            nailNumb = UnityEngine.Random.Range(2, level % max) + level % 5;
            if (nailNumb > max)
            {
                // Replaces counts above 15 with 5 to 14.
                nailNumb = UnityEngine.Random.Range(5, max);
            }
            int minIntervalCount = 2;
            intervalCount = new List<IntervalCount>();
            // Integer division, e.g. 9 nails gives 4 pairs.
            int maxPair = nailNumb / minIntervalCount;
            if (maxPair >= 1)
            {
                int number = 0;
                // Upper bound is maxPair inclusive; 0 means no intervals.
                number = UnityEngine.Random.Range(0, maxPair + 1);
                if (number != 0)
                {
                    // Spaces intervals evenly: 9 nails with 2 intervals gives a length of 3,
                    // placing them at nail ids 3 and 6, each with a random value from 10 to 39.
                    int intervalLenght = nailNumb / (number + 1);
                    for (int i = 0; i < number; i++)
                    {
                        intervalCount.Add(new IntervalCount(intervalLenght * (i + 1), UnityEngine.Random.Range(10, 40)));
                    }
                }
            }
            dist = AAUtils.RandomRange(-200f, 200f);
            distTotal = AAUtils.RandomRange(252f, 360f);
            decal = new List<float>();
            // Always holds max (15) entries, one for each possible nail up to the cap, whatever
            // nailNumb is.
            for (int i = 0; i < max; i++)
            {
                decal.Add(AAUtils.RandomRange(0f, 5f));
            }
            AAUtils.Shuffle(decal);
        }

        private Ease GetEase()
        {
            return list[level % list.Count];
        }

        public override string ToString()
        {
            return "##### level = " + level + " - piece = " + pieceNumber + " - nailNumb = " + nailNumb + " + easeType = " + easeType;
        }

    }

    [System.Serializable]
    public class IntervalCount
    {
        public int nailId;
        public float intervalLenght;
        public IntervalCount(int nailId, float intervalLenght)
        {
            this.nailId = nailId;
            this.intervalLenght = intervalLenght;
        }
    }

    #endregion

    /// <summary>
    /// Keeps only eases whose names contain none of the listed substrings.
    /// </summary>
    [ContextMenu("Create level")]
    void DOAction()
    {
        list = new List<Ease>();
        int max = System.Enum.GetValues(typeof(Ease)).Length;
        for (int i = 0; i < max; i++)
        {
            Ease ease = (Ease)i;
            if (ease.ToString().Contains("Quart")
                    || ease.ToString().Contains("Quint")
                    || ease.ToString().Contains("Circ")
                    || ease.ToString().Contains("Elastic")
                    || ease.ToString().Contains("Expo")
                    || ease.ToString().Contains("Flash")
                    || ease.ToString().Contains("INTERNAL_Zero")
                    || ease.ToString().Contains("INTERNAL_Custom")
                    || ease.ToString().Contains("Unset")
                    || ease.ToString().Contains("InOut")
                    || ease.ToString().Contains("Bounce")
                    || ease.ToString().Contains("Back")
                )
            {
                continue;
            }

            list.Add(ease);
        }
        GenLevel();
    }

    void GenLevel()
    {
        levelList.Clear();
        levelList = new List<LevelConfig>();
        // Level numbers run from 0 to 999, so levelList[i].level equals i.
        for (int i = 0; i < levelCount; i++)
        {
            levelList.Add(new LevelConfig(i));
        }
    }
}
