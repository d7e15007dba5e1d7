/// <summary>
/// A result panel that adds nothing to UIController's open and close.
/// </summary>
public class UIResult : UIController
{
}
