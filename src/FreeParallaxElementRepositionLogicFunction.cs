/*
 * Declares the callback type that repositions one parallax element, given the parallax, the
 * element, an amount, the game object and its renderer.
 */
using UnityEngine;

public delegate void FreeParallaxElementRepositionLogicFunction(FreeParallax p, FreeParallaxElement element, float amount, GameObject obj, Renderer r);
