/*
 * Declares the state fields of the partial RandomRotate class.
 */
using UnityEngine;

// The fields RandomRotate.cs uses.
public partial class RandomRotate
{
    public float rotateEverySecond;
    private Quaternion rotTarget;
    private Quaternion rotCache;
    private float lerpCounter;
}
