/*
 * Logs the key code and character of each OnGUI key event, both key-down and key-up.
 */
using UnityEngine;  

public class KeyTest : MonoBehaviour {

    private void OnGUI() {  
        Event e = Event.current;
        if (e.isKey)
        {
            Debug.Log(@"key pressed <" + e.keyCode + @">,<" + e.character + @">");
        }
    }  

}
