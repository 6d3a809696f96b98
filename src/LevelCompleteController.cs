/// <summary>
/// The level-complete panel; UMLevelCompleteController holds all of it.
/// </summary>
public class LevelCompleteController : UMLevelCompleteController { }
