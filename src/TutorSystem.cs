/*
 * Declares a parameterless void callback type, OnEndCallback.
 */
using UnityEngine;

public delegate void OnEndCallback();
