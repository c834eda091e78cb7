/*
 * Stores the material of the first child SkinnedMeshRenderer found on Awake and exposes it as the
 * opaque material, beside hidden and semi-transparent alternates.
 */
using UnityEngine;


[AddComponentMenu("Norreno Studios/Actors/CharacterMaterials")]
public class CharacterMaterials : MonoBehaviour
{
    private Material _originalMat;
    public Material hiddenMaterial;
    public Material semiTransparentMaterial;

    public Material fullOpaqueMaterial
    {
        // Stays null until Awake has run.
        get { return _originalMat; }
    }

    void Awake()
    {
        _originalMat = gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material;
    }
}
