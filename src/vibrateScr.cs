/*
 * Forwards Vibrate calls on this object to GameControl.Instance.Vibrate.
 */
using UnityEngine;

public class vibrateScr : MonoBehaviour {

    public void Vibrate() {
        GameControl.Instance.Vibrate();
        Debug.Log("Vibrate kroz anim  ispod");
      
    }
}
