/*
 * Copies the touches Unity reports for the current frame into a new list, which callers can change
 * freely.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputHelper : MonoBehaviour {

    private static TouchCreator lastFakeTouch = null;

    public static List<Touch> GetTouches(){
        List<Touch> newlist = new List<Touch>();
        newlist.AddRange(Input.touches);
        return newlist;
    }
}
