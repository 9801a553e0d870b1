/*
 * Serializable pair of left and right eye sprites, assigned in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public struct EyesSprites {
    public Sprite eyeL;
    public Sprite eyeR;
}
