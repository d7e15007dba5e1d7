/// <summary>
/// A panel with UIController's behaviour unchanged and no members of its own.
/// </summary>
public class UIRobby : UIController
{
}
