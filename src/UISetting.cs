/// <summary>
/// Declares nothing of its own, so it behaves just as UIController does.
/// </summary>
public class UISetting : UIController
{
}
