/*
 * Gathers language, font-swapping, Metro and version-number components behind static properties,
 * each resolved through a lazily found scene instance.
 */
using UnityEngine;

public class MiscManagers : MonoBehaviour {
	
	// Managers holder (to be certain of the order of awake method in scripts)

	public Lang p_langManager;
	public FontSwapper p_fontSwapper;
	public Metro p_Metro;
    private VersionNumber p_versionNumber;

	private static MiscManagers _instance = null;

	/// <summary>
	/// Private; outside code reaches the managers only through the static properties, which throw a
	/// NullReferenceException when no instance is found, since the lookup returns null after
	/// logging.
	/// </summary>
	private static MiscManagers instance{
		get{
			if(_instance == null){
				_instance = GameObject.FindObjectOfType(typeof(MiscManagers)) as MiscManagers;
			}
			
			if(_instance == null){
				Debug.LogError("Could not locate an ActiveDirector object");
			}
			
			return _instance;
		}
	}

	public static Lang langManager{
		get{
			return instance.p_langManager;
		}
	}

	public static FontSwapper fontSwapper{
		get{
			return instance.p_fontSwapper;
		}
	}

	public static Metro metro{
		get{
			return instance.p_Metro;
		}
    }

    public static string versionNumber
    {
        get
        {
            return instance.p_versionNumber.versionNumberString;
        }
    }

    void Awake () {
        if(C.cheatsEnabled)
        {
            Debug.Log("Cheats enabled");
        }

        // versionNumber reads this reference, so it only works after Awake has found a
        // VersionNumber among the children.
        p_versionNumber = GetComponentInChildren<VersionNumber>();
    }	
}
