/// <summary>
/// Adds no members, so it behaves exactly as its base UIController.
/// </summary>
public class UIStatus : UIController
{
}
