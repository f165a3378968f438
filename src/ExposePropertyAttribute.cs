/*
 * Marker attribute that can be placed only on properties and carries no data.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute
{

}
