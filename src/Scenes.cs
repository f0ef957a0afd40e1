/// <summary>
/// The scenes that MetaSceneController switches between; each name matches its scene's name.
/// </summary>
public enum Scenes
{
    MainMenu,
    Level
}
