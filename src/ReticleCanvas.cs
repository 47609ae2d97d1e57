/*
 * At start, sets the attached Canvas's sorting order to 100, if one is present.
 */
using UnityEngine;

public class ReticleCanvas : MonoBehaviour {

    void Start()
    {
        var canvas = GetComponent<Canvas>();
        if (canvas)
        {
            canvas.sortingOrder = 100;
        }
    }
}
