/*
 * UISprite variant that runs in edit mode and whose type is fixed at Filled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIFilledSprite : UISprite  {

	public override UISprite.Type type { get { return UISprite.Type.Filled; } }
}
