/// <summary>
/// A pause panel with only the base panel behaviour of UIController.
/// </summary>
public class UIPauseMenu : UIController
{
}
