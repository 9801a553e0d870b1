/*
 * Two-value enum naming a horizontal direction: right-to-left or left-to-right.
 */
using UnityEngine;

public enum FlipMode {
    RightToLeft,
    LeftToRight
}
