/*
 * Unity component that receives OnApplicationPause callbacks when the application pauses or
 * resumes.
 */
using UnityEngine;

public class FocusManager : MonoBehaviour
{
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        }
    }
}
