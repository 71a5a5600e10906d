/*
 * Spawns NumberOfNPC yellow "@" labels at the world origin in Start. It uses TextMeshPro when
 * SpawnType is 0 and the legacy TextMesh component otherwise.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;


        void Awake()
        {
        }

        void Start()
        {
            // Every object is placed at the origin, so the labels overlap exactly; the default of
            // 12 gives 12 stacked labels. A count of zero or less spawns nothing.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // Spawn New Text Object
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = Vector3.zero;

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    // Any SpawnType other than 0, including a negative one, takes this branch,
                    // which needs TheFont assigned. Its material goes on the renderer as well as
                    // the font itself.
                    GameObject go = new GameObject();
                    go.transform.position = Vector3.zero;

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
