/*
 * Localizes the Text on its object each time it is enabled, using STRING as the lookup key.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class tx_LOC : MonoBehaviour {

    public string STRING;
    void OnEnable() {
        // Runs only after a table has loaded. Arabic text is reshaped by ArabicFixer with line
        // spacing -1, other languages use 1, and any exception is logged.
        if(TextManager.setLng) {
            try {
                
                if (PassagScript.isArabic) {
                    Text thisTxt = GetComponent<Text>();
                    thisTxt.text = ArabicSupport.ArabicFixer.Fix(TextManager.GetText(STRING));
                    thisTxt.lineSpacing = -1f;
                } else {
                    Text thisTxt = GetComponent<Text>();
                    thisTxt.text = (TextManager.GetText(STRING));
                    thisTxt.lineSpacing = 1f;
                }
            } catch (Exception ex) {
                Debug.Log(ex);
            }
        }
    }
}
