/*
 * Declares a parameterless callback type for the end of a scroll.
 */
using UnityEngine;

public delegate void ScrollEndedDelegate();
