/*
 * Holds public AudioSource and AudioListener references; defines no behaviour.
 */
#region usings

using UnityEngine;

#endregion

public class AudioGroup : MonoBehaviour
{
    #region Instance Variables

    public AudioSource source;
    public AudioListener listener;

    #endregion
}
