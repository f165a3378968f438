/*
 * Declares a parameterless callback type for charge changes.
 */
using UnityEngine;

public delegate void OnChargeChanged();
