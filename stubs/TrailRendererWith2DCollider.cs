// Replacement of the outside script TrailRendererWith2DCollider, written from its callers: on its
// object it keeps the trail of recent positions; LevelControllerScript.TranslateSections asks it
// to shift the trail as the world scrolls.
using System.Collections.Generic;
using UnityEngine;

public class TrailRendererWith2DCollider : MonoBehaviour
{
    //Set when the world was scrolled this frame.
    public static bool toTranslate;
    //Vertical shift for the trail, in world units.
    public static float translationVelocity;

    //How many positions the trail keeps.
    public int maxPoints = 20;
    public List<Vector3> points = new List<Vector3>();

    void Update()
    {
        if (toTranslate)
        {
            for (int i = 0; i < points.Count; i++)
                points[i] = points[i] + new Vector3(0, translationVelocity, 0);
            toTranslate = false;
        }
        points.Add(transform.position);
        if (points.Count > maxPoints)
            points.RemoveAt(0);
    }
}
