/*
 * Serializable record pairing a display name and icon sprite with a package string.
 */
using UnityEngine;

[System.Serializable]
public struct CrossPromo {
    public string name;
    public Sprite icon;
    public string package;
}
