/*
 * Declares enums for dialog answer flags, basic movement kinds and transition kinds, plus a
 * callback that returns a map node.
 */
using System;

/// <summary>
/// Each value is a distinct bit, so answers combine with the | operator; for example Fight | Home
/// is 6.
/// </summary>
[Flags]
public enum AnswerFlags
{
    Artefact = 1,
    Fight = 2,
    Home = 4,
    Next = 8,
    Random = 16,
    Resource = 32,
    Scrap = 64,
    Equip = 128,
    Explore = 256,
    Knowledge = 512,
    Lore = 1024,
    Quest = 2048,

}

public enum BasicMovementType
{
    FloatVertical,
    FloatHorizontal,
    ScaleX,
    ScaleY,
    ScaleXY,
    Flick
}





public enum TransitionType
{
    None,
    FadeIn,
    FadeOut,
    FadeSimple,
    Transit,
    Material
}

public delegate MapNode ArrivedNode();
