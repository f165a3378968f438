/// <summary>
/// Scene choices numbered from 2, so the default zero names no member.
/// </summary>
public enum SceneToLoad
{
	globalMap = 2,
	lobby = 3,
	endingScene = 4
}
