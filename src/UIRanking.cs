/// <summary>
/// A ranking panel with no behaviour beyond UIController's open and close.
/// </summary>
public class UIRanking : UIController
{
}
