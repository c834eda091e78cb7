/*
 * Picks a random rotation every rotateEverySecond seconds and eases the object toward it each
 * frame.
 */
using UnityEngine;

[System.Serializable]
public partial class RandomRotate : MonoBehaviour
{
    public RandomRotate()
    {
        rotateEverySecond = 1;
    }

    virtual public void Start()
    {
        randomRot();
        InvokeRepeating("randomRot", 0, rotateEverySecond);
    }

    virtual public void Update()
    {
        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rotTarget, lerpCounter * Time.deltaTime);
        // The counter resets with each new target, so easing quickens every frame; at 60 fps,
        // frame 30 blends about half the way.
        lerpCounter = lerpCounter + 1;
    }

    virtual public void randomRot()
    {
        rotTarget = Random.rotation;
        rotCache = this.transform.rotation;
        lerpCounter = 0;
    }

    virtual public void Main()
    {
    }

}
