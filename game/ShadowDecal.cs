/*
 * Keeps a shadow under the character at terrain height. The shadow shrinks as the character rises
 * above the terrain and follows the character's bone horizontally.
 */
using UnityEngine;


[ AddComponentMenu("Norreno Studios/Actors/Shadow Decal")]
[ RequireComponent( typeof(MainCharacterController) ) ]
public class ShadowDecal : MonoBehaviour {

	public Transform shadow;
	public Transform characterBip;

	/// <summary>
	/// Height range over which the shadow shrinks; larger values make it fade more slowly.
	/// </summary>
	public float scaleFactor = 2;
	public float startScale = 1.2f;
	public float yOffset = 0.02f;

	/// <summary>
	/// Guaranteed by RequireComponent; provides the terrain height under the character.
	/// </summary>
	MainCharacterController mcController;

	Vector3 pos;
	float scale;

	// Use this for initialization
	void Awake () {
		mcController = GetComponent<MainCharacterController>();
	}

	void Start () {
		// These start values are overwritten on every LateUpdate.
		pos = shadow.position;
		scale = 1;
	}

	void LateUpdate () {
		// Height above terrain divided by scaleFactor and clamped to 0..startScale. With
		// startScale 1.2 and scaleFactor 2, a height of 1 gives delta 0.5 and scale 0.7. A height
		// of 2.4 or more gives scale 0, and standing below the terrain gives the full 1.2.
		float delta = Mathf.Clamp((transform.position.y-mcController.terrainY)/(scaleFactor), 0 , startScale);

		scale = startScale - delta;

		if(scale<0){
			scale = 0;
		}

		shadow.localScale = Vector3.one * scale;

		// The shadow takes the bone's x and z but its y comes from the terrain plus a small
		// offset.
		pos = characterBip.position;
		pos.y = mcController.terrainY + yOffset;
		shadow.position = pos;
	}
}
