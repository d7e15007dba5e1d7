/*
 * UISprite variant that runs in edit mode and whose type is fixed at Sliced.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UISlicedSprite : UISprite  {

	public override UISprite.Type type { get { return UISprite.Type.Sliced; } }
}
