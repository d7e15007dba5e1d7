/// <summary>
/// A panel that uses UIController's open, close and button lock unchanged.
/// </summary>
public class UIMenu : UIController
{
}
