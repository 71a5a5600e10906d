/*
 * Drives a spinning target object and the nails placed on it. InstNail resets the target, places
 * the level's nails from per-level angle data, works out a tween duration from the player's
 * progress, then starts CibleRotation. CibleRotation builds a DOTween sequence: one full turn for
 * levels 1 to 5, or one of eighteen multi-step patterns from DOSequence for later levels. On
 * completion it calls itself to build a fresh sequence, so the target keeps spinning with new
 * random angles each cycle. The sequence lives in one field that DOSequence appends to, so
 * CibleRotation must create it before DOSequence runs.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

namespace cibleManager
{
    /// <summary>
    /// Awake publishes this component in the static instance, and InstNail reaches CibleRotation
    /// through that instance rather than through this.
    /// </summary>
    public class CibleManager : MonoBehaviour
    {
        public float angleMinimumPiece;
        public GameManager gameManager;
        private List<float> nailRotation = new List<float>();
        public List<float> pieceAnglePositionAvailable = new List<float>();
        /// <summary>
        /// The running DOTween sequence. CibleRotation kills and replaces it each cycle, and
        /// DOSequence appends to whatever it holds, so it is null until the first CibleRotation
        /// call past level 0.
        /// </summary>
        Sequence sequence;
        /// <summary>
        /// Copies of the first and last nail angles passed to CibleRotation.
        /// </summary>
        float minRot;
        float maxRot;
        public static CibleManager instance;
        /// <summary>
        /// Highest pattern index handled by DOSequence; CibleRotation takes the modulus by this
        /// plus one, giving patterns 0 to 17.
        /// </summary>
        int numberOfSequence=17;

        private void Awake()
        {
            // The last component to wake becomes the shared instance that InstNail calls through.
            instance = this;
        }

        /// <summary>
        /// Every read draws a new value between 360 and 390, so each tween in a pattern gets its
        /// own slightly different angle; a turn divided by 30 spans 12 to 13 degrees.
        /// </summary>
        float random360
        {
            get { return UnityEngine.Random.Range(360f, 390f); }
        }

        /// <summary>
        /// Appends one pattern's tweens to the current sequence; CibleRotation owns starting and
        /// restarting it. Every tween is relative and uses FastBeyond360, so angles add to the
        /// target's present rotation and values over 360 make real full turns. Most steps divide
        /// duration by the same factor as angle, keeping angular speed near one turn per
        /// speedRotation, and direction mirrors the whole pattern. A value outside 0 to 17 appends
        /// nothing.
        /// </summary>
        public void DOSequence(int value, GameObject cible, float speedRotation, Ease easeRotation, int actualLevel, float direction, LoopType loopType)
        {
            switch (value)
            {
                
                case 0:
                    // Eight short yoyo swings of about 12 degrees end where they began (even loop
                    // count), then two incremental thirds add roughly 240 to 260 degrees.
                    sequence.Append(cible.transform.DORotate(direction *Vector3.forward * random360 / 30, speedRotation / 30, RotateMode.FastBeyond360).SetRelative(true).SetLoops(8, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 3, speedRotation / 3, RotateMode.FastBeyond360).SetRelative(true).SetLoops(2, LoopType.Incremental));

                    break;
                case 1:
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 30, speedRotation / 30, RotateMode.FastBeyond360).SetRelative(true).SetLoops(8, LoopType.Yoyo));
                    // A full turn yoyoed twice goes out and comes back, so this pattern ends near
                    // its start angle.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360, speedRotation, RotateMode.FastBeyond360).SetRelative(true).SetLoops(2, LoopType.Yoyo));

                    break;

                case 2:
                    // Cases 2 and 3 are identical: a small jitter, a swing of about 36 degrees out
                    // and back, then one full turn.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 80, speedRotation / 80, RotateMode.FastBeyond360).SetRelative(true).SetLoops(4, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 10, speedRotation / 10, RotateMode.FastBeyond360).SetRelative(true).SetLoops(2, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360, speedRotation, RotateMode.FastBeyond360).SetRelative(true).SetLoops(1, LoopType.Incremental));

                    break;

                case 3:
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 80, speedRotation / 80, RotateMode.FastBeyond360).SetRelative(true).SetLoops(4, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 10, speedRotation / 10, RotateMode.FastBeyond360).SetRelative(true).SetLoops(2, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360, speedRotation, RotateMode.FastBeyond360).SetRelative(true).SetLoops(1, LoopType.Incremental));

                    break;

                case 4:
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 80, speedRotation / 80, RotateMode.FastBeyond360).SetRelative(true).SetLoops(4, LoopType.Yoyo));
                    // A quarter turn forward followed by a full turn backward nets about 270 to
                    // 300 degrees against direction.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 4, speedRotation / 4, RotateMode.FastBeyond360).SetRelative(true));
                    sequence.Append(cible.transform.DORotate(-direction * Vector3.forward * random360, speedRotation, RotateMode.FastBeyond360).SetRelative(true));
                    break;


                case 5:
                    // Quarter turn forward, then half turn back.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 4, speedRotation / 4, RotateMode.FastBeyond360).SetRelative(true));
                    sequence.Append(cible.transform.DORotate( - direction * Vector3.forward * random360/2, speedRotation/2, RotateMode.FastBeyond360).SetRelative(true));
                    break;

                case 6:
                    // Forward steps of a tenth and a third of a turn outweigh backward steps of a
                    // twentieth and a fiftieth, so the net motion follows direction.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 10, speedRotation / 10, RotateMode.FastBeyond360).SetRelative(true));
                    sequence.Append(cible.transform.DORotate( - direction * Vector3.forward * random360/20, speedRotation/20, RotateMode.FastBeyond360).SetRelative(true));
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 3, speedRotation / 3, RotateMode.FastBeyond360).SetRelative(true));
                    sequence.Append(cible.transform.DORotate(- direction * Vector3.forward * random360 / 50, speedRotation / 50, RotateMode.FastBeyond360).SetRelative(true));

                    break;

                case 7:
                    // Half turn forward, then a full turn back.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 /2, speedRotation /2, RotateMode.FastBeyond360).SetRelative(true));
                    sequence.Append(cible.transform.DORotate( - direction * Vector3.forward * random360, speedRotation, RotateMode.FastBeyond360).SetRelative(true));
                    break;

                case 8:
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 4, speedRotation / 4, RotateMode.FastBeyond360).SetRelative(true));
                    // Duration is divided by 120 against an angle divided by 80, so these ten yoyo
                    // swings run faster than the surrounding steps and, being an even count,
                    // return to their start.
                    sequence.Append(cible.transform.DORotate( -direction * Vector3.forward * random360/80, speedRotation/120, RotateMode.FastBeyond360).SetRelative(true).SetLoops(10,LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate( -direction * Vector3.forward * random360, speedRotation/1.2f, RotateMode.FastBeyond360).SetRelative(true));

                    break;

                case 9:
                    // Ten incremental steps of 36 to 39 degrees add up to roughly one turn; the
                    // duration divisor of 8 makes this slower than a plain turn.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 10, speedRotation / 8, RotateMode.FastBeyond360).SetRelative(true).SetLoops(10,LoopType.Incremental));

                    break;

                case 10:
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 10, speedRotation / 10, RotateMode.FastBeyond360).SetRelative(true).SetLoops(5, LoopType.Incremental));
                    // Thirty quick yoyo swings of about 3.6 degrees; the even count brings the
                    // target back before the two backward half turns.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 100, speedRotation / 100, RotateMode.FastBeyond360).SetRelative(true).SetLoops(30, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate( - direction * Vector3.forward * random360 / 2, speedRotation / 2, RotateMode.FastBeyond360).SetRelative(true).SetLoops(2, LoopType.Incremental));

                    break;

                case 11:
                    // Flips after every step so swings alternate direction.
                    int signe = 1;


                    // i runs 80, 75, ... 5, sixteen steps, so swings grow from about 4.5 degrees
                    // (360/80) to about 72 degrees (360/5), each at twice the usual angular speed
                    // because duration is divided by 2 * i.
                    for (int i = 80; i >= 1; i -= 5)
                    {
                        sequence.Append(cible.transform.DORotate(signe * direction*Vector3.forward * random360 / i, speedRotation / (2 * i), RotateMode.FastBeyond360).SetRelative(true).SetLoops(1, LoopType.Incremental));
                        signe = signe * -1;
                    }

                    // After sixteen flips signe is back to 1, so the closing full turn follows
                    // direction.
                    sequence.Append(cible.transform.DORotate(signe * direction*Vector3.forward * random360, speedRotation, RotateMode.FastBeyond360).SetRelative(true).SetLoops(1, LoopType.Incremental));
                    break;
                case 12:
                    // Twenty incremental twentieths make about one forward turn, slower since
                    // duration is divided by 15, then a jitter and a full backward turn; the
                    // second half reverses the first block and ends on a forward turn.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 20, speedRotation / 15, RotateMode.FastBeyond360).SetRelative(true).SetLoops(20, LoopType.Incremental));
                    sequence.Append(cible.transform.DORotate(- direction * Vector3.forward * random360/80, speedRotation/120, RotateMode.FastBeyond360).SetRelative(true).SetLoops(10, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate(- direction * Vector3.forward * random360, speedRotation, RotateMode.FastBeyond360).SetRelative(true));

                    sequence.Append(cible.transform.DORotate(-direction * Vector3.forward * random360 / 20, speedRotation / 15, RotateMode.FastBeyond360).SetRelative(true).SetLoops(20, LoopType.Incremental));
                    sequence.Append(cible.transform.DORotate(- direction * Vector3.forward * random360/80, speedRotation/120, RotateMode.FastBeyond360).SetRelative(true).SetLoops(10, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate( direction * Vector3.forward * random360 , speedRotation , RotateMode.FastBeyond360).SetRelative(true));
                    break;

                case 13:

                    // Twelve fast yoyo shakes of about 12 degrees return to their start and frame
                    // a quarter turn forward; the reversed shakes precede a full turn backward.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 30, speedRotation / 50, RotateMode.FastBeyond360).SetRelative(true).SetLoops(12, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 4, speedRotation / 4, RotateMode.FastBeyond360).SetRelative(true).SetLoops(1, LoopType.Incremental));
                    sequence.Append(cible.transform.DORotate( - direction * Vector3.forward * random360 / 30, speedRotation / 50, RotateMode.FastBeyond360).SetRelative(true).SetLoops(12, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate(- direction * Vector3.forward * random360, speedRotation, RotateMode.FastBeyond360).SetRelative(true).SetLoops(1, LoopType.Incremental));

                    break;

                case 14:
                   // i from 0 to 10 inclusive is eleven rounds of about 72 degrees forward and 18
                   // back, a net near 54 degrees each, so about one and two-thirds turns overall.
                   for(int i=0;i<=10;i++)
                    {
                        sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 5, speedRotation / 5, RotateMode.FastBeyond360).SetRelative(true).SetLoops(1, LoopType.Incremental));
                        sequence.Append(cible.transform.DORotate(-direction * Vector3.forward * random360 / 20, speedRotation / 20, RotateMode.FastBeyond360).SetRelative(true).SetLoops(1, LoopType.Incremental));
                    }

                    break;
                case 15:
                    // Ten steps from i = 9 down to 0. Mathf.Pow(-1, i) is -1 for odd i, so swings
                    // alternate, starting backward with about a nineteenth of a turn and growing
                    // as 2 * i + 1 shrinks, ending with a whole forward turn at i = 0.
                    for (int i = 9; i >= 0; i--)
                    {
                        sequence.Append(cible.transform.DORotate(Mathf.Pow(-1,i)*direction * Vector3.forward * random360 / (2 * i + 1), speedRotation / (2 * i + 1), RotateMode.FastBeyond360).SetRelative(true).SetLoops(1, LoopType.Incremental));
                    }

                    break;
                case 16:
                    // Each of five rounds goes a fifth turn forward, then a fifth back and, as a
                    // two-loop yoyo, forward again, netting about a fifth per round and one turn
                    // overall.
                    for (int i = 1; i <= 5; i ++)
                    {
                        sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 5, speedRotation / 5, RotateMode.FastBeyond360).SetRelative(true).SetLoops(1, LoopType.Incremental));
                        sequence.Append(cible.transform.DORotate(-direction * Vector3.forward * random360 / 5, speedRotation / 5, RotateMode.FastBeyond360).SetRelative(true).SetLoops(2, LoopType.Yoyo));

                    }

                    break;
                   
                case 17:
                    // Three incremental thirds make about one turn and ten yoyo swings of about 24
                    // degrees return to their start; the mirrored second half leaves the target
                    // near where it began.
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 3, speedRotation / 3, RotateMode.FastBeyond360).SetRelative(true).SetLoops(3, LoopType.Incremental));
                    sequence.Append(cible.transform.DORotate(-direction * Vector3.forward * random360 / 15, speedRotation / 15, RotateMode.FastBeyond360).SetRelative(true).SetLoops(10, LoopType.Yoyo));
                    sequence.Append(cible.transform.DORotate(-direction * Vector3.forward * random360 / 3, speedRotation / 3, RotateMode.FastBeyond360).SetRelative(true).SetLoops(3, LoopType.Incremental));
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360 / 15, speedRotation / 15, RotateMode.FastBeyond360).SetRelative(true).SetLoops(10, LoopType.Yoyo));
                    break;
            }
        }
        /// <summary>
        /// Records the nail range, replaces any running sequence with a new one and chains itself
        /// through OnComplete. Level 0 returns before the old sequence is killed, so no new
        /// rotation begins and whatever was running is left alone.
        /// </summary>
        public void CibleRotation(GameObject cible, float speedRotation, Ease easeRotation,  int actualLevel,float direction,LoopType loopType,float minRot,float maxRot)
        {
            this.minRot = minRot;
            this.maxRot = maxRot;

            if (actualLevel == 0)
                return;

            // Killing first keeps the old sequence from still moving the target alongside the new
            // one.
            if (sequence != null)
                sequence.Kill();

            sequence = DOTween.Sequence();



            // Levels 1 to 5 use one full turn with the level's ease; easeRotation is applied only
            // on this branch.
            if (actualLevel <= 5)
            {
                // InstNail passes Incremental for even levels, where Mathf.Pow(-1, actualLevel) is
                // 1, so this turns forward regardless of direction; odd levels get direction 1 and
                // also turn forward.
                if (loopType == LoopType.Incremental)
                {
                    sequence.Append(cible.transform.DORotate(Mathf.Pow(-1, actualLevel) * Vector3.forward * random360, speedRotation, RotateMode.FastBeyond360).SetEase(easeRotation).SetRelative(true));
                    sequence.SetLoops(1, LoopType.Incremental);
                }
                else
                {
                    sequence.Append(cible.transform.DORotate(direction * Vector3.forward * random360, speedRotation, RotateMode.FastBeyond360).SetEase(easeRotation).SetRelative(true));
                    // Two yoyo loops play the turn then reverse it, so each cycle ends at its
                    // start angle.
                    sequence.SetLoops(2, LoopType.Yoyo);
                }
            }
            else
            {
                // Level 6 gives (6 - 3) % 18 = 3 and level 20 gives 17; level 21 wraps to 0, so
                // patterns 0 to 2 first appear from level 21.
                int pattern = (actualLevel-3) % (numberOfSequence + 1);
                DOSequence(pattern,cible, speedRotation, easeRotation, actualLevel, direction,loopType);
            }


            // Rebuilding with the same arguments takes fresh random360 draws each cycle, and the
            // kill at the top keeps only one sequence alive at a time.
            sequence.OnComplete(() =>
            {
                CibleRotation(cible, speedRotation, easeRotation, actualLevel,direction,loopType,minRot,maxRot);
            });

        }

        /// <summary>
        /// Reads straight through gameManager, which InstNail fills when null, so that reference
        /// must be set first.
        /// </summary>
        public float ratio
        {
            get { return gameManager.ratio; }
        }

        /// <summary>
        /// Even levels get Incremental looping and direction -1, odd levels Yoyo and direction 1.
        /// nailList needs at least maxNail entries (two on the first level), and other levels need
        /// at least maxNail decal values.
        /// </summary>
        public void InstNail(GameObject cibleObject, List<Transform> nailList, LevelManager levelManager,int actualLevel,int maxNail,bool isFirstLevel=false)
        {

            if(gameManager==null)
                gameManager = FindObjectOfType<GameManager>();


            LoopType loopType;

            if (actualLevel % 2 == 0)
                loopType = LoopType.Incremental;
            else
                loopType = LoopType.Yoyo;



            float direction = 1;

            if (actualLevel % 2 == 0)
                direction = -1;

            // Stops tweens on the target's transform before its rotation is reset and reused as a
            // placement angle.
            cibleObject.transform.DOKill();

            cibleObject.transform.rotation = Quaternion.identity;
            // Every nail starts from the same world point, two units above the target.
            Vector3 Nailspawn = cibleObject.transform.position + new Vector3(0, 2, 0);

            nailRotation.Clear();
            pieceAnglePositionAvailable.Clear();
            // posMin and posMax stay at 0 and 360 when no nail is placed, for example when maxNail
            // is 0.
            float posMin = 0;
            float posMax = 360;
            if (!isFirstLevel)
            {
                float distTotal = levelManager.levelList[actualLevel].distTotal;
                float dist = levelManager.levelList[actualLevel].dist;
                List<float> decal = levelManager.levelList[actualLevel].decal;
                for (int n = 0; n < maxNail; n++)
                {

                    GameObject nail = nailList[n].gameObject;
                    nail.transform.Find("Nail").Find("Sprite").GetComponent<SpriteRenderer>().color = Color.white;

                    // Example: dist 10, distTotal 360, maxNail 4 and all decal values 0 give 10,
                    // 100, 190 and 280 degrees; a positive decal[n] enlarges the divisor and pulls
                    // that nail toward dist.
                    float angle = dist + n * distTotal / (maxNail + decal[n]);


                    // The target is turned to this nail's angle before the nail is set at the
                    // shared spawn point, so nails differ only in the target rotation at the
                    // moment each is placed.
                    cibleObject.transform.eulerAngles = new Vector3(0, 0, angle);

                    if (n == 0)
                        posMin = angle;

                    if (n == maxNail - 1)
                        posMax = angle;

                    nail.SetActive(true);
                    // Colour, tag, position, child offset and rotation are all reset so a reused
                    // nail starts the same as a new one. Find returns null when the Nail or Sprite
                    // child is missing, which throws here.
                    nail.transform.Find("Nail").tag = "Nail";
                    nail.transform.position = Nailspawn;
                    nail.transform.Find("Nail").transform.localPosition = new Vector3(0, 0.35f, 0);
                    nail.transform.rotation = Quaternion.identity;
                }
            }
            else
            {
                // The first level places just two nails, with the target at 0 and then 180
                // degrees, and returns before any speed is computed or rotation started.
                cibleObject.transform.eulerAngles = Vector3.zero;
                GameObject nail = nailList[0].gameObject;
                nail.transform.Find("Nail").Find("Sprite").GetComponent<SpriteRenderer>().color = Color.white;
                nail.SetActive(true);
                nail.transform.Find("Nail").tag = "Nail";
                nail.transform.position = Nailspawn;
                nail.transform.Find("Nail").transform.localPosition = new Vector3(0, 0.35f, 0);
                nail.transform.rotation = Quaternion.identity;

                cibleObject.transform.eulerAngles = new Vector3(0, 0, 180);
                nail = nailList[1].gameObject;
                nail.transform.Find("Nail").Find("Sprite").GetComponent<SpriteRenderer>().color = Color.white;
                nail.SetActive(true);
                nail.transform.Find("Nail").tag = "Nail";
                nail.transform.position = Nailspawn;
                nail.transform.Find("Nail").transform.localPosition = new Vector3(0, 0.35f, 0);
                nail.transform.rotation = Quaternion.identity;
                return;
            }

            // speedRotation is a tween duration, so more progress means faster spins. realLevel 7
            // plus successCount 3 gives 4.5 - 1.0 = 3.5; a sum of 20 gives 2.5, raised to 3.5; a
            // sum of -10 gives 5.5, lowered to 5.
            float speedRotation = 4.5f - (gameManager.realLevel + gameManager.successCount) / 10f;
            if (speedRotation < 3.5f)
                speedRotation = 3.5f;

            if (speedRotation > 5f)
                speedRotation = 5f;

            // The clamp applies before scaleFactor, so the final range is 3.5 to 5 times that
            // factor.
            speedRotation = speedRotation * GameManager.scaleFactor;


            Ease ease = levelManager.levelList[actualLevel].easeType;
            // The int overload of Random.Range excludes 5, so the start is 0 to 4 quarter turns,
            // where 4 gives 360, the same as 0; this overwrites the angle left by the nail loop.
            if (actualLevel!=0)
            cibleObject.transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 5) * 90);
            else
                cibleObject.transform.eulerAngles = new Vector3(0, 0,180); 
            // Goes through the static instance, which is this component unless another
            // CibleManager woke later; CibleRotation returns at once for level 0.
            instance.CibleRotation(cibleObject, speedRotation, ease, actualLevel, direction, loopType,posMin,posMax);


        }



    }

}
